/*
 * Holds a serializable list of QLImage entries plus an opaque custom buffer, keyed by QLImageUri
 * compared case-insensitively. Lookup, removal and update scan the list and act on the first
 * matching uri. Clone and GetHashCode mirror QLIconUser: the copy is shallow, and the hash covers
 * only the image count and the buffer.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using SyraRia.Icons;

namespace SyraRia.Icons
{
    [Serializable()]
    public class QLImageCollection : ICloneable
    {
        private List<QLImage> m_lstQLImage;
        private CustomData m_objCustomData;

        public List<QLImage> lstQLImage
        {
            get { return m_lstQLImage; }
            set { m_lstQLImage = value; }
        }

        public CustomData CustomBuffer
        {
            get { return m_objCustomData; }
            set { m_objCustomData = value; }
        }

        public QLImageCollection()
        {
            m_lstQLImage = new List<QLImage>();
            m_objCustomData = new CustomData();
            // The empty buffer keeps CustomData.GetHashCode from being called on a null string
            // when this collection is hashed.
            m_objCustomData.Buffer = "";
        }

        public override int GetHashCode()
        {
            string strHash = "";
            // Only the count of images goes into the hash, so two collections holding different
            // images of equal number, with the same buffer, hash the same.
            strHash += lstQLImage.Count.ToString().ToLower();
            strHash += m_objCustomData.GetHashCode().ToString().ToLower();
            return strHash.GetHashCode();
        }
        #region ICloneable Members

        public object Clone()
        {
            QLImageCollection objQLImageCollection = new QLImageCollection();

            // The clone shares this CustomData instance and the QLImage objects themselves; only
            // the list is new.
            objQLImageCollection.CustomBuffer = this.CustomBuffer;

            foreach (QLImage objQLImage in this.lstQLImage)
            {
               objQLImageCollection.m_lstQLImage.Add(objQLImage);
            }

            return objQLImageCollection;
        }

        #endregion

        #region IQLImageCollection Members

        /// <summary>
        ///  To Add QL Image
        /// </summary>
        /// <param name="objQLImage">QL Image</param>
        public void AddQLImage(QLImage objQLImage)
        {
            // Unlike the other members this returns nothing, and it adds an image even when its
            // uri is already present.
            lstQLImage.Add(objQLImage);
        }

        /// <summary>
        /// To Remove QL Image
        /// </summary>
        /// <param name="strQLImageUri">QL Image Uri</param>
        public bool RemoveQLImage(string strQLImageUri, out QLImage objQLImage)
        {
            bool bRetVal = false;
            // A default QLImage is handed back when nothing matches, so callers must rely on the
            // returned flag rather than the out value.
            objQLImage = new QLImage();

            foreach (QLImage QLImg in this.lstQLImage)
            {
                if (QLImg.QLImageUri.ToLower() == strQLImageUri.ToLower())
                {
                    objQLImage = QLImg;
                    // The break after Remove stops the enumeration before the changed list can
                    // make foreach throw.
                    this.lstQLImage.Remove(QLImg);
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// The return value is 1 if at least one image was copied into the new ArrayList and 0 for
        /// an empty collection.
        /// </summary>
        public int GetAllQLImages(out ArrayList lstQLImage_out)
        {
            lstQLImage_out = new ArrayList();
            int nRetVal = 0;

            if (this.lstQLImage.Count > 0)
            {
                foreach (QLImage QLImg in this.lstQLImage)
                {
                    lstQLImage_out.Add(QLImg);
                }
                nRetVal = 1;
            }
            return nRetVal;
        }


        public bool IsQLImageExist(string strQLImageUri)
        {
            bool bRetVal = false;

            foreach (QLImage QLImage in this.lstQLImage)
            {
                if (QLImage.QLImageUri.ToLower() == strQLImageUri.ToLower())
                {
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        public bool GetQLImage(string strQLImageUri, out QLImage objQLImage)
        {
            bool bRetVal = false;
            objQLImage = new QLImage();

            foreach (QLImage QLImage in this.lstQLImage)
            {
                if (QLImage.QLImageUri.ToLower() == strQLImageUri.ToLower())
                {
                    objQLImage = QLImage;
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        public bool UpdateQLImage(string strQLImageUri, QLImage objQLImage)
        {
            bool bRetVal = false;

            // An update is refused, returning false, when the new image's uri differs from the
            // key, ignoring case.
            if (strQLImageUri.ToLower() == objQLImage.QLImageUri.ToLower())
            {
                foreach (QLImage QLImage in this.lstQLImage)
                {
                    if (QLImage.QLImageUri.ToLower() == strQLImageUri.ToLower())
                    {
                        // The replaced image is re-added at the end, so the updated entry changes
                        // position in the list.
                        this.lstQLImage.Remove(QLImage);
                        this.lstQLImage.Add(objQLImage);
                        bRetVal = true;
                        break;
                    }
                }
            }
            return bRetVal;
        }        
        #endregion
    }
}
