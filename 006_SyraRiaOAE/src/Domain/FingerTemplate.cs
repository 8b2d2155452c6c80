/*
 * Holds one finger template's bytes, user ID, finger type and template type, and converts between
 * that form and the client library's AFSSTemplate and AFSSTemplateList. Converting out encodes the
 * user ID as UTF-8 bytes and maps the finger type to the library's finger index by name;
 * converting back decodes the bytes and maps the index back, so the ten named fingers survive a
 * round trip. ConvertFingerType builds new templates whose finger is moved to the same finger on
 * the other hand. Each conversion method catches every exception and returns null, an empty or
 * partial result, or a default finger value instead of throwing; only the list form of
 * ConvertFingerType logs, through a shared static logger that may be null.
 */
using System;
using System.Collections.Generic;
using NLog;

using AuthenTec.DotNetClientLib;

namespace SyraRia.OAE.Domain
{
    [System.SerializableAttribute()]
    public class FingerTemplate
    {
        #region private

        /// <summary>
        /// Finger this template belongs to; GetFingerIndex and ConvertFingerType switch on it, and
        /// a value outside the ten named fingers falls into their default cases.
        /// </summary>
        private eFingerType m_intFingerType;

        /// <summary>
        /// Kept as a string here and turned into UTF-8 bytes only when an AFSSTemplate is built,
        /// and back into a string when one is read.
        /// </summary>
        private string m_userID;

        /// <summary>
        /// Holds the caller's array itself, because the constructor assigns the reference and the
        /// getter returns it, so converted copies made by ConvertFingerType share the same array
        /// and see any change made to it.
        /// </summary>
        private byte[] m_TemplateData;

        /// <summary>
        /// Passed through unchanged by every conversion; nothing in this class reads its value.
        /// </summary>
        private UInt32 m_templateType;

        /// <summary>
        /// Shared by all instances and set once by the static constructor; it is null when
        /// obtaining the logger failed, so each use is guarded by a null check.
        /// </summary>
        private static Logger m_objLogger;

        #endregion

        #region Public Properties

        public eFingerType FingerType
        {
            get
            {
                return m_intFingerType;
            }
        }

        public string UserID
        {
            get
            {
                return m_userID;
            }
        }

        public byte[] TemplateData
        {
            get
            {
                return m_TemplateData;
            }
        }

        public UInt32 TemplateType
        {
            get
            {
                return m_templateType;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Runs before the type is first used; a failure to obtain the logger is swallowed so the
        /// type still loads, with logging left off.
        /// </summary>
        static FingerTemplate()
        {
            try
            {
                m_objLogger = LogManager.GetLogger("SyraRia.OAE.Log");
            }
            catch (System.Exception ex)
            {
				//Avoid to handle exception in static constructor of Logger as logging facility is already failed.
                m_objLogger = null;
            }
        }

        /// <summary>
        /// Stores the arguments as given with no checks, so a null user ID is accepted here and
        /// only fails later, in GetAFSSTemplate, where encoding a null string throws and that
        /// method returns null.
        /// </summary>
        public FingerTemplate(byte[] templateData, string userID, eFingerType fingerType, UInt32 templateType)
        {
            m_TemplateData = templateData;
            m_userID = userID;
            m_templateType = templateType;
            m_intFingerType = fingerType;
        }
        #endregion

        #region Getters

        /// <summary>
        /// Builds the library form of one template; returns null for a null argument or when any
        /// step throws.
        /// </summary>
        internal static AuthenTec.DotNetClientLib.AFSSTemplate GetAFSSTemplate(FingerTemplate fingerTemplate)
        {
            AuthenTec.DotNetClientLib.AFSSTemplate afssTemplate = null;

            try
            {
                if (fingerTemplate != null)
                {
                    byte[] templateData = fingerTemplate.TemplateData;
                    // UTF-8 gives one byte per ASCII character, so a user ID of "ab" becomes the
                    // two bytes 0x61 0x62; GetFingerTemplate decodes with the same encoding, so
                    // ordinary text comes back unchanged.
                    byte[] userId = System.Text.Encoding.UTF8.GetBytes(fingerTemplate.m_userID);
                    // A finger type with no matching case yields the index cast from -1, which is
                    // handed to the library as it is.
                    eFingerIndex fingerIndex = GetFingerIndex(fingerTemplate.FingerType);
                    UInt32 templateType = fingerTemplate.TemplateType;

                    afssTemplate = new AuthenTec.DotNetClientLib.AFSSTemplate(templateData, userId, fingerIndex, templateType);
                }
            }
            catch (System.Exception)
            {
				//Avoid to handle exception.
            }
            return afssTemplate;
        }

        /// <summary>
        /// Reverse of GetAFSSTemplate; returns null for a null argument or on any exception, for
        /// example when the library object's UserID bytes are null and decoding throws.
        /// </summary>
        internal static FingerTemplate GetFingerTemplate(AuthenTec.DotNetClientLib.AFSSTemplate afssTemplate)
        {
            FingerTemplate fingerTemplate = null;
            try
            {
                if (afssTemplate != null)
                {
                    byte[] templateData = afssTemplate.TemplateData;
                    string userId = System.Text.Encoding.UTF8.GetString(afssTemplate.UserID);
                    // Indexes that match none of the ten named cases come back as
                    // FINGER_ALL_FINGERS, so an unrecognised finger does not keep its original
                    // value across a round trip.
                    eFingerType fingerType = GetFingerType(afssTemplate.FingerIndex);
                    UInt32 templateType = afssTemplate.TemplateType;

                    fingerTemplate = new FingerTemplate(templateData, userId, fingerType, templateType);
                }
            }
            catch (System.Exception)
            {
				//Avoid to handle exception.
            }
            return fingerTemplate;
        }

        /// <summary>
        /// Converts each template in order with GetAFSSTemplate and adds the results to a new
        /// library list.
        /// </summary>
        internal static AuthenTec.DotNetClientLib.AFSSTemplateList GetAFSSTemplateList(List<FingerTemplate> fingerTemplates)
        {
            AuthenTec.DotNetClientLib.AFSSTemplateList templateList = null;

            try
            {
                // The list is created before converting, so a null input list, on which ConvertAll
                // throws, still yields an empty list rather than null.
                templateList = new AuthenTec.DotNetClientLib.AFSSTemplateList();

                // GetAFSSTemplate catches its own exceptions and returns null, so this list holds
                // a null at each position that could not be converted, and those nulls are passed
                // to AddRange with the rest.
                List<AuthenTec.DotNetClientLib.AFSSTemplate> afssTemplates = fingerTemplates.ConvertAll<AuthenTec.DotNetClientLib.AFSSTemplate>(GetAFSSTemplate);

                templateList.AddRange(afssTemplates);
            }
            catch (System.Exception)
            {
				//Avoid to handle exception.
            }
            return templateList;
        }

        /// <summary>
        /// Returns new templates with each finger moved to the other hand, keeping user ID, data
        /// array and template type; a null input list gives null.
        /// </summary>
        public static List<FingerTemplate> ConvertFingerType(List<FingerTemplate> fingerTemplates)
        {
            List<FingerTemplate> convertedList = null;

            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering ConvertFingerType()");
                }

                if (fingerTemplates != null)
                {
                    convertedList = new List<FingerTemplate>();

                    eFingerType fingerType = eFingerType.FINGER_ALL_FINGERS;
                    string userID = null;
                    byte[] templateData = null;
                    UInt32 templateType = 0;

                    FingerTemplate convertedFinger = null;
                    // A null element throws inside the loop; the exception is logged and the list
                    // built so far, holding only the earlier elements, is returned.
                    foreach (FingerTemplate fingerTemplate in fingerTemplates)
                    {
                        // Calls the single-finger overload below, so for example FINGER_LEFT_RING
                        // becomes FINGER_RIGHT_RING.
                        fingerType = ConvertFingerType(fingerTemplate.FingerType);
                        userID = fingerTemplate.UserID;
                        templateData = fingerTemplate.TemplateData;
                        templateType = fingerTemplate.TemplateType;
                        convertedFinger = new FingerTemplate(templateData, userID, fingerType, templateType);
                        convertedList.Add(convertedFinger);
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in ConvertFingerType(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting ConvertFingerType()");
                }
            }

            // Null when the input was null; otherwise a new list, possibly shorter than the input
            // if an element threw.
            return convertedList;
        }

        /// <summary>
        /// Swaps left and right for the ten named fingers, so applying it twice gives back the
        /// original for those; any other value, FINGER_ALL_FINGERS included, maps to
        /// FINGER_ALL_FINGERS.
        /// </summary>
        public static eFingerType ConvertFingerType(eFingerType fingerType)
        {
            eFingerType convertedFinger = eFingerType.FINGER_ALL_FINGERS;
            try
            {
                switch (fingerType)
                {
                    case eFingerType.FINGER_LEFT_PINKIE:
                        {
                            convertedFinger = eFingerType.FINGER_RIGHT_PINKIE;
                            break;
                        }
                    case eFingerType.FINGER_LEFT_RING:
                        {
                            convertedFinger = eFingerType.FINGER_RIGHT_RING;
                            break;
                        }
                    case eFingerType.FINGER_LEFT_MIDDLE:
                        {
                            convertedFinger = eFingerType.FINGER_RIGHT_MIDDLE;
                            break;
                        }
                    case eFingerType.FINGER_LEFT_INDEX:
                        {
                            convertedFinger = eFingerType.FINGER_RIGHT_INDEX;
                            break;
                        }
                    case eFingerType.FINGER_LEFT_THUMB:
                        {
                            convertedFinger = eFingerType.FINGER_RIGHT_THUMB;
                            break;
                        }
                    case eFingerType.FINGER_RIGHT_THUMB:
                        {
                            convertedFinger = eFingerType.FINGER_LEFT_THUMB;
                            break;
                        }
                    case eFingerType.FINGER_RIGHT_INDEX:
                        {
                            convertedFinger = eFingerType.FINGER_LEFT_INDEX;
                            break;
                        }
                    case eFingerType.FINGER_RIGHT_MIDDLE:
                        {
                            convertedFinger = eFingerType.FINGER_LEFT_MIDDLE;
                            break;
                        }
                    case eFingerType.FINGER_RIGHT_RING:
                        {
                            convertedFinger = eFingerType.FINGER_LEFT_RING;
                            break;
                        }
                    case eFingerType.FINGER_RIGHT_PINKIE:
                        {
                            convertedFinger = eFingerType.FINGER_LEFT_PINKIE;
                            break;
                        }
                    default:
                        {
                            convertedFinger = eFingerType.FINGER_ALL_FINGERS;
                            break;
                        }
                }
            }
            catch (System.Exception ex)
            {
                //Avoid to handle exception.
            }

            return convertedFinger;
        }
        #endregion
        #region Converter Methods

        /// <summary>
        /// Maps this assembly's finger type to the library's finger index by name, one case per
        /// named finger.
        /// </summary>
        protected internal static AuthenTec.DotNetClientLib.eFingerIndex GetFingerIndex(eFingerType fingerType)
        {
            // The -1 cast to the library enum is the result for any finger type without a matching
            // case, both here and in the default branch.
            AuthenTec.DotNetClientLib.eFingerIndex fingerIndex = (AuthenTec.DotNetClientLib.eFingerIndex)(-1);

            try
            {
                switch (fingerType)
                {
                    case eFingerType.FINGER_LEFT_PINKIE:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_LEFT_PINKIE;
                        break;
                    case eFingerType.FINGER_LEFT_RING:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_LEFT_RING;
                        break;
                    case eFingerType.FINGER_LEFT_MIDDLE:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_LEFT_MIDDLE;
                        break;
                    case eFingerType.FINGER_LEFT_INDEX:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_LEFT_INDEX;
                        break;
                    case eFingerType.FINGER_LEFT_THUMB:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_LEFT_THUMB;
                        break;
                    case eFingerType.FINGER_RIGHT_THUMB:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_RIGHT_THUMB;
                        break;
                    case eFingerType.FINGER_RIGHT_INDEX:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_RIGHT_INDEX;
                        break;
                    case eFingerType.FINGER_RIGHT_MIDDLE:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_RIGHT_MIDDLE;
                        break;
                    case eFingerType.FINGER_RIGHT_RING:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_RIGHT_RING;
                        break;
                    case eFingerType.FINGER_RIGHT_PINKIE:
                        fingerIndex = AuthenTec.DotNetClientLib.eFingerIndex.FINGER_INDEX_RIGHT_PINKIE;
                        break;
                    default:
                        fingerIndex = (AuthenTec.DotNetClientLib.eFingerIndex)(-1);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                //Avoid to handle exception.
            }

            return fingerIndex;
        }

        /// <summary>
        /// Inverse of GetFingerIndex for the ten named fingers; GetFingerTemplate relies on it to
        /// restore the finger type from a library template.
        /// </summary>
        protected internal static eFingerType GetFingerType(AuthenTec.DotNetClientLib.eFingerIndex fingerIndex)
        {
            eFingerType fingerType = eFingerType.FINGER_ALL_FINGERS;

            try
            {
                switch (fingerIndex)
                {
                    case eFingerIndex.FINGER_INDEX_LEFT_PINKIE:
                        fingerType = eFingerType.FINGER_LEFT_PINKIE;
                        break;
                    case eFingerIndex.FINGER_INDEX_LEFT_RING:
                        fingerType = eFingerType.FINGER_LEFT_RING;
                        break;
                    case eFingerIndex.FINGER_INDEX_LEFT_MIDDLE:
                        fingerType = eFingerType.FINGER_LEFT_MIDDLE;
                        break;
                    case eFingerIndex.FINGER_INDEX_LEFT_INDEX:
                        fingerType = eFingerType.FINGER_LEFT_INDEX;
                        break;
                    case eFingerIndex.FINGER_INDEX_LEFT_THUMB:
                        fingerType = eFingerType.FINGER_LEFT_THUMB;
                        break;
                    case eFingerIndex.FINGER_INDEX_RIGHT_THUMB:
                        fingerType = eFingerType.FINGER_RIGHT_THUMB;
                        break;
                    case eFingerIndex.FINGER_INDEX_RIGHT_INDEX:
                        fingerType = eFingerType.FINGER_RIGHT_INDEX;
                        break;
                    case eFingerIndex.FINGER_INDEX_RIGHT_MIDDLE:
                        fingerType = eFingerType.FINGER_RIGHT_MIDDLE;
                        break;
                    case eFingerIndex.FINGER_INDEX_RIGHT_RING:
                        fingerType = eFingerType.FINGER_RIGHT_RING;
                        break;
                    case eFingerIndex.FINGER_INDEX_RIGHT_PINKIE:
                        fingerType = eFingerType.FINGER_RIGHT_PINKIE;
                        break;
                    default:
                        fingerType = eFingerType.FINGER_ALL_FINGERS;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                //Avoid to handle exception.
            }

            return fingerType;
        }
        #endregion
    }
}
