using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// Choose which kind of database to use using the
	/// <see cref="IDocumentMgr.CreateDatabase"/> method.
	/// </summary>
	[Obsolete]
	public enum DatabaseType
	{
		/// <summary>
		/// Not a valid database type.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Use the Xml database, which stores everything in an xml document.
		/// </summary>
		Xml = 1,
		/// <summary>
		/// This value has no doc comment; the enum as a whole is obsolete.
		/// </summary>
		Rhino = 2,
		/// <summary>
		/// No SQL support.
		/// </summary>
		SQL = 3
	}
}
