/*
 * Supplies the text and image values for an About view. Each getter queries a node under /App in
 * the XML document of the application resource "appConfigDataProvider", looked up once at
 * construction. Title, Product, Description and Company fall back to the executable's file name or
 * to assembly attributes read by reflection through CalculatePropertyValue. Icon, Banner and Link
 * have no fallback and return null when the node is absent or empty. Version always comes from the
 * assembly version.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Network_Parameter_Utility.ViewModel
{
	public class AboutDataProvider
	{
		/// <summary>
		/// Stays null when the resource is not an XmlDataProvider, so every getter checks it and
		/// its Document before querying.
		/// </summary>
		XmlDataProvider _dataProvider = null;

		public string Title
		{
			get
			{
				string result = null;

				if (_dataProvider != null && _dataProvider.Document != null)
				{
					var prodNode = _dataProvider.Document.SelectSingleNode("/App/Title");

					if (prodNode != null && !string.IsNullOrEmpty(prodNode.InnerText))
					{
						result = "About " + prodNode.InnerText;
					}
				}

				if (string.IsNullOrEmpty(result))
				{
					result = "About " + Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
				}

				return result;
			}
		}

		public Uri Icon
		{
			get
			{
				Uri result = null;

				if (_dataProvider != null && _dataProvider.Document != null)
				{
					var iconNode = _dataProvider.Document.SelectSingleNode("/App/Icon");

					if (iconNode != null && !string.IsNullOrEmpty(iconNode.InnerText))
					{
						// A relative path is resolved against the current working directory; a
						// missing file yields null, so no image is shown.
						var info = new FileInfo(iconNode.InnerText);

						if (info.Exists)
						{
							result = new Uri(info.FullName);
						}
					}
				}

				return result;
			}
		}

		public Uri Banner
		{
			get
			{
				Uri result = null;

				if (_dataProvider != null && _dataProvider.Document != null)
				{
					var bannerNode = _dataProvider.Document.SelectSingleNode("/App/AboutBanner");

					if (bannerNode != null && !string.IsNullOrEmpty(bannerNode.InnerText))
					{
						var info = new FileInfo(bannerNode.InnerText);

						if (info.Exists)
						{
							result = new Uri(info.FullName);
						}
					}
				}

				return result;
			}
		}

		public string Version
		{
			get
			{
				return Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}

		public string Description
		{
			get
			{
				string result = null;

				if (_dataProvider != null && _dataProvider.Document != null)
				{
					var prodNode = _dataProvider.Document.SelectSingleNode("/App/ProductDetails");

					// Unlike the other getters, an empty ProductDetails node is kept as an empty
					// string; only an absent node falls back to the assembly description.
					if (prodNode != null)
					{
						result = prodNode.InnerText;
					}
				}

				if (result == null)
				{
					return CalculatePropertyValue<AssemblyDescriptionAttribute>("Description");
				}

				return result;
			}
		}

		public string Product
		{
			get
			{
				string result = null;

				if (_dataProvider != null && _dataProvider.Document != null)
				{
					var prodNode = _dataProvider.Document.SelectSingleNode("/App/Title");

					if (prodNode != null &&	!string.IsNullOrEmpty(prodNode.InnerText))
					{
						result = prodNode.InnerText;
					}
				}

				if (string.IsNullOrEmpty(result))
				{
					// Same fallback as Title, without the "About " prefix.
					result = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
				}

				return result;
			}
		}

		public string Copyright
		{
			get
			{
				return CalculatePropertyValue<AssemblyCopyrightAttribute>("Copyright");
			}
		}

		public string Company
		{
			get
			{
				string result = null;

				if (_dataProvider != null && _dataProvider.Document != null)
				{
					var compNode = _dataProvider.Document.SelectSingleNode("/App/Company");

					if (compNode != null && !string.IsNullOrEmpty(compNode.InnerText))
					{
						result = compNode.InnerText;
					}
				}

				if (string.IsNullOrEmpty(result))
				{
					result = CalculatePropertyValue<AssemblyCompanyAttribute>("Company");
				}

				return result;
			}
		}

		public string Link
		{
			get
			{
				string result = null;

				if (_dataProvider != null && _dataProvider.Document != null)
				{
					var websiteNode = _dataProvider.Document.SelectSingleNode("/App/Website");

					if (websiteNode != null && !string.IsNullOrEmpty(websiteNode.InnerText))
					{
						result = websiteNode.InnerText;
					}
				}

				return result;
			}
		}

		public AboutDataProvider()
		{
			// Requires Application.Current to exist, so the object can only be built while the
			// application is running.
			_dataProvider = Application.Current.FindResource("appConfigDataProvider") as XmlDataProvider;
		}

		private string CalculatePropertyValue<T>(string propertyName)
		{
			string result = null;
			var objs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(T), false);

			if (objs.Length > 0)
			{
				var prop = objs[0].GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);

				if (prop != null)
				{
					result = prop.GetValue(objs[0], null) as string;
				}
			}

			return result;
		}
	}
}
