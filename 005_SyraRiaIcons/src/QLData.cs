/*
 * Extends QLIcon with two more values, the finger type an item is attached to and the data-base
 * type it belongs to. The constructor sets the finger type to the enum default and the data-base
 * type to QLIcon_DataBase_None, so a new item starts unattached.
 */
using System;
using SyraRia.OAE.Domain;

namespace SyraRia.Icons
{
    [Serializable()]
    public class QLData : QLIcon
    {
        private eFingerType m_objQLDataFingerType;
        private eQLIconDataBaseType m_objQLDataBaseType;

        public eFingerType QLDataFingerType
        {
            get
            {
                return m_objQLDataFingerType;
            }
            set
            {
                m_objQLDataFingerType = value;
            }
        }

        public eQLIconDataBaseType QLDataBaseType
        {
            get
            {
                return m_objQLDataBaseType;
            }
            set
            {
                m_objQLDataBaseType = value;
            }
        }

        public QLData()
        {
            m_objQLDataFingerType = default(eFingerType);
            m_objQLDataBaseType = eQLIconDataBaseType.QLIcon_DataBase_None;
        }
    }
}
