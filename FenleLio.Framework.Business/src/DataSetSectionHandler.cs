using System.Configuration;
using System.Data;

namespace FenleLio.Framework.Business;

/// <summary>
/// Configuration handler that turns a section's XML into a DataSet, merged over the data set
/// inherited from the parent configuration level.
/// </summary>
public class DataSetSectionHandler : IConfigurationSectionHandler
{
	public DataSetSectionHandler()
	{
	}

	public object Create(object parent, object configContext, System.Xml.XmlNode section)
	{
		DataSet dsParent;
		if (parent == null)
		{
			dsParent = new DataSet();
		}
		else
		{
			// The parent is copied so that merging never changes the parent level's cached result.
			// Copy takes both the schema and the rows.
			dsParent = ((DataSet)parent).Copy();
		}

		var ds = new DataSet();
		System.Xml.XmlNodeReader doc = new System.Xml.XmlNodeReader(section);
		ds.ReadXml(doc);
		// Merging adds this section's tables and rows on top of the inherited schema.
		dsParent.Merge(ds);
		return dsParent;
	}
}
