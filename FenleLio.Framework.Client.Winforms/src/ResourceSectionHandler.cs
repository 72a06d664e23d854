using System;
using System.Collections;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Xml;

using System.Windows.Forms;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// Reads the imageLists section into a table of key to MappedImageList.
	/// </summary>
	public class ResourceSectionHandler : IConfigurationSectionHandler
	{
		private ExceptionManager _exceptionManager;
		private Hashtable _imageMap = new Hashtable();
		private Hashtable _imageLists = new Hashtable();

		public ResourceSectionHandler()
		{
            _exceptionManager = ExceptionManager.Singleton;
		}

		#region IConfigurationSectionHandler Members

		public object Create(object parent, object configContext, System.Xml.XmlNode section)
		{
			// Create the Imagelists from the imagelist nodes
			XmlElement elImageLists = (XmlElement)section.SelectSingleNode("imageLists");
			if (elImageLists != null)
			{
				foreach(XmlElement elImageList in elImageLists.SelectNodes("imageList"))
				{
					// Imagelists have keys
					string key = elImageList.GetAttribute("key");

					// Only create each key once
					if (key != string.Empty && !_imageLists.Contains(key))
					{
						// An empty key or a repeated key is skipped, so the first list with a
						// given key wins.
						_imageLists.Add(key, BuildImageList(elImageList));
					}
				}
			}

			return _imageLists;
		}

        /// <summary>
        /// A nice holder class for holding the binded image list and image map
        /// </summary>
        public struct MappedImageList
        {
            /// <summary>
            /// Binded image list map
            /// </summary>
            public Hashtable imageMap;
            public ImageList imageList;
        }

		private MappedImageList BuildImageList(XmlElement elImageList)
		{
			// Create the imagelist
			ImageList imageList = new ImageList();

			// Map to hold bmp images for each imagelist
			Hashtable imageMap = new Hashtable();	

			// Silver pixels in the loaded images are drawn as transparent.
			imageList.TransparentColor = Color.Silver;	
			int i = 0;

			try 
			{
				// Set the imagelist imageSize
				string imageSize = elImageList.GetAttribute("imageSize");
				if (imageSize != string.Empty)
				{
					// Expects "width,height", e.g. "16,16"; any other shape keeps the default
					// size, and non-numbers throw into the catch below.
					string[] sizes = imageSize.Split(',');
					if (sizes.Length == 2)
					{
						int width = int.Parse(sizes[0], System.Globalization.CultureInfo.InvariantCulture);
						int height = int.Parse(sizes[1], System.Globalization.CultureInfo.InvariantCulture);

						imageList.ImageSize = new Size(width, height);
					}
				}

				// Add the images to the imagelist
				foreach(XmlElement elImage in elImageList.SelectNodes("image"))
				{
					// Images without a key are neither loaded nor mapped.
					string key = elImage.GetAttribute("key");;

					if (key != string.Empty)
					{
						string assembly = elImage.GetAttribute("assembly");
						string resource = elImage.GetAttribute("resource");

						// Get a stream to the image resource
						Stream stream = Assembly.Load(assembly).GetManifestResourceStream(resource);

						// Got a bitmap?
						if (resource.ToLower().IndexOf(".bmp")>0)
						{
						    // The type is decided by ".bmp" or ".ico" appearing after the first
						    // character of the resource name, in any case.
						    imageList.Images.Add(new Bitmap(stream));
						}
                        // Got an icon? 
						else if (resource.ToLower().IndexOf(".ico")>0)
						{
                            imageList.Images.Add(new Icon(stream));
						}

						// Add the node to the image map
						imageMap.Add(key, i++);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure stops loading the remaining images, but the partly filled list and
				// map are still returned.
				_exceptionManager.Publish(ex);
			}
			
			// The mapped image list binds an ImageList with a image map that holds image index mappings for each image that was loaded into the ImageList
			MappedImageList mappedImageList = new MappedImageList();
			mappedImageList.imageList = imageList;
			mappedImageList.imageMap = imageMap;
			
			return mappedImageList;
		}

		#endregion
	}
}
