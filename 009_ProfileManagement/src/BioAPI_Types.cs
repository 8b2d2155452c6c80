using System;


////// Public Type Declarations //////////////////////////

namespace ProfileManagement
{
	/////////////////////////////////////////////////////////
	public enum eFingerTypeVersion2
	{
		//From BioAPI Specification Version 202
		FINGER_ALL_FINGERS = 0x00,
		/// <summary>
		/// Values are fixed numeric codes shared with the biometric layer, so each one must stay as
		/// written; renumbering would mislabel stored or exchanged finger data.
		/// </summary>
		FINGER_RIGHT_THUMB = 0x01,
		FINGER_RIGHT_INDEX = 0x02,
		FINGER_RIGHT_MIDDLE = 0x03,
		FINGER_RIGHT_RING = 0x04,
		FINGER_RIGHT_PINKIE = 0x05,
		FINGER_LEFT_THUMB = 0x06,
		FINGER_LEFT_INDEX = 0x07,
		FINGER_LEFT_MIDDLE = 0x08,
		FINGER_LEFT_RING = 0x09,
		FINGER_LEFT_PINKIE = 0x0A,

		/// <summary>
		/// Codes 0x0B and 0x0C are left undefined here, so a cast from those values yields an
		/// unnamed enum value.
		/// </summary>
		FINGER_RIGHT_FOUR_FINGERS = 0x0D,
		FINGER_LEFT_FOUR_FINGERS  = 0x0E,
		FINGER_TWO_THUMBS = 0x0F
	}

	/////////////////////////////////////////////////////////
	/// The type of database or action that an icon, shortcut,
	/// or quick launcher event represents.
	public enum eQLIconDataBaseTypeVersion2
	{
		/// <summary>
		/// Zero is the default for an unset field, so a new or cleared icon reads as None.
		/// </summary>
		QLIcon_DataBase_None = 0x0,
		QLIcon_DataBase_Website = 0x1,
		QLIcon_DataBase_Application = 0x2,
		QLIcon_DataBase_CustomOEM = 0x3,
		QLIcon_DataBase_Action =0x4
	}

	/////////////////////////////////////////////////////////
	public enum eQLIconTypeVersion2
	{
		QLIcon_None = 0x0,
		QLIcon_Internal_DataBase = 0x1,
		QLIcon_External_DataBase = 0x2,
		QLIcon_External_NoDataBase = 0x3
	}
} // end of namespace ProfileManagement
