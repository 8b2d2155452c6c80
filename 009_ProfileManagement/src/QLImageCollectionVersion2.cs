using System;
using System.Collections;
namespace ProfileManagement
{
	/// <summary>
	/// .NET serializable QLImages Collection class.
	/// </summary>
	[Serializable]
	public class QLImageCollectionVersion2 : ICloneable
	{
        #region properties

		/// <summary>
		/// QuickLaunch User's QuickLaunch.
		/// </summary>
		private ArrayList m_lstQLImages;

		#endregion

		#region Properties

		#region .Net serializable properties

		/// <summary>
		/// Gets QuickLaunch image count.
		/// </summary>
		public int QLImagesCount
		{
			get
			{
				// Counts every stored image, including ones that share a URI; AddQLImage does not
				// reject duplicates.
				return m_lstQLImages.Count;
			}
		}

		/// <summary>
		/// CustomBuffer.
		/// </summary>
		private CustomDataVersion2 m_objCustomData;

		/// <summary>
		/// Gets, Sets CustomBuffer.
		/// </summary>
		public CustomDataVersion2 CustomBuffer
		{
			get
			{
				return m_objCustomData;
			}
			set
			{
				m_objCustomData = value;
			}
		}
		
		#endregion

		#endregion

		#region Constructor


		/// <summary>
		/// Initializes a new instance of the QLImageCollectionVersion2 class
		/// </summary>
		public QLImageCollectionVersion2()
		{
			m_lstQLImages = new ArrayList();
			m_objCustomData = new CustomDataVersion2();
		}
		#endregion

		#region Override Operators

		#region HashCode Operator and implementation

		/// <summary>
		/// Overrides the default Object.GetHashCode method.
		/// </summary>
		/// <returns>hash code (int)</returns>
		/// <sl>
		/// <li>This method generate the hash code for all the properties and
		/// that can be used to compare whether the complete objects are same
		/// or not.
		/// </li>
		/// </sl>
		public override int GetHashCode()
		{
			string strTemp = string.Empty;

			foreach(QLImageVersion2 objQLImage in m_lstQLImages)
			{
				// Each image's hash is joined in list order, so the same images in a different
				// order usually give a different hash.
				strTemp += objQLImage.GetHashCode().ToString().ToLower();
			}

			strTemp += m_objCustomData.GetHashCode().ToString().ToLower();

			return strTemp.GetHashCode();
		}
		#endregion

		#region Clone operator

		/// <summary>
		/// Overrides the ICloneable.Clone() method
		/// </summary>
		/// <returns>Object(QLImageCollectionVersion2)</returns>
		/// <sl>
		/// <li>This method will return the clone object of the current object.</li>
		/// </sl>
		public object Clone()
		{
			QLImageCollectionVersion2 objClone = new QLImageCollectionVersion2();

			// clone the QLImages
			foreach(QLImageVersion2 objQLImage in m_lstQLImages)
			{
				// Only the references are copied: the clone gets a new list, but both collections
				// share the same image objects and the same CustomBuffer.
				objClone.m_lstQLImages.Add(objQLImage);
			}

			objClone.CustomBuffer = CustomBuffer;

			return objClone;
		}
		#endregion
		#endregion

		#region CQLImagesVersion2 methods

		#region QuickLaunch Image

		/// <summary>
		/// Get QuickLaunch Image :Gets specific QuickLaunchImage from QuickLaunchImages.
		/// </summary>
		/// <param name="strQLImageUri">strQLImageUri</param>
		/// <param name="objQLImage_out">out QuickLaunch Image</param>
		/// <returns>FLOW_STATUS</returns>
		public int GetQLImage(string strQLImageUri, out QLImageVersion2 objQLImage_out)
		{
			int iflowstatus = 0;
			objQLImage_out = null;

			// Verify valid arguments
			if ((strQLImageUri != null) && (strQLImageUri != string.Empty))
			{
				// Go through all the List Objects
				foreach(QLImageVersion2 objQLImage in m_lstQLImages)
				{		
					// If the Url matches then get out
                    if (objQLImage.QLImageUri.ToLower() == strQLImageUri.ToLower())
					{
						objQLImage_out = objQLImage;
						iflowstatus = 1;
						break;
					}						
				}
			}

			return iflowstatus;
		}

		/// <summary>
		/// Delete QuickLaunch Image:Deletes specific QuickLaunchImage.
		/// </summary>
		/// <param name="strQLImageUri">QuickLaunch Image Uri</param>
		/// <returns>FLOW_STATUS</returns>
		public int DeleteQLImage(string strQLImageUri)
		{
			int iflowstatus = 0;
			
			// Verify valid arguments
			if ((strQLImageUri != null) && (strQLImageUri != string.Empty))
			{
				// Go through all the List Objects
				foreach(QLImageVersion2 objQLImage in m_lstQLImages)
				{		
					// If the Url matches then get out
                    if (objQLImage.QLImageUri.ToLower() == strQLImageUri.ToLower())
					{
						// Delete QuickLaunch Image here
						m_lstQLImages.Remove(objQLImage);
						iflowstatus = 1;
						break;
					}						
				}
			}
			
			return iflowstatus;
		}

		/// <summary>
		/// Add QuickLaunch Image:Adds new QuickLaunchImage to the Collection of QuickLaunchImages
		/// </summary>
		/// <param name="objQLImage">QuickLaunch Image</param>
		/// <returns>FLOW_STATUS</returns>
		public int AddQLImage( QLImageVersion2 objQLImage)
		{
			int iflowstatus = 0;

			// 1. Verify if the object is valid
			if (IsValidQLImage(objQLImage) == 1)
			{
				// add the new QuickLaunch Image
				m_lstQLImages.Add(objQLImage);
				iflowstatus = 1;
			}
			
			return iflowstatus;
		}

		/// <summary>
		/// Get All QuickLaunch Images:Gets all the QuickLaunchImage from QuickLaunch Images.
		/// </summary>
		/// <param name="lstQLImages_out">ArrayList</param>
		/// <returns>FLOW_STATUS</returns>
		public int GetAllQLImages(out ArrayList lstQLImages_out)
		{
			// The out list is never null: it is empty and the result is 0 when the collection has
			// no images.
			lstQLImages_out = new ArrayList();
			int iflowstatus = 0;

			if (m_lstQLImages.Count > 0)
			{
				// create a new ArrayList that will be returned
				foreach(QLImageVersion2 objQLImage in m_lstQLImages)
				{		
					// Only the list is new; its items are the same image objects that are stored
					// here.
					lstQLImages_out.Add(objQLImage);
				}				
				iflowstatus = 1;
			}
			
			return iflowstatus;
		}

		/// <summary>
		/// Checks whether the given QuickLaunch Image is valid or not.
		/// </summary>
		/// <param name="objQLImage">QLImage</param>
		/// <returns>FLOW_STATUS</returns>
		private int IsValidQLImage(QLImageVersion2 objQLImage)
		{
			int iflowstatus = 0;
			
			// Verify valid arguments
			if ((objQLImage != null) && (objQLImage.QLImageUri != null) && (objQLImage.QLImageUri != string.Empty))
			{
				iflowstatus = 1;
			}

			return iflowstatus;
		}

		#endregion		
		#endregion		      		        		
	}
}
