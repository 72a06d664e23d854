/*
 * Persisted settings holding the last document filename, with reload, reset and save operations.
 */
using System;

namespace FenleLio.Framework.Client
{
	public interface IDocumentAppSettings
	{
		String LastDocumentFilename { get; set; }
		void Reload();
		void Reset();
		void Save();
	}
}
