// A small stand-in for Crownwood.Magic.Docking.DockingManager, written from the project's calls
// (new DockingManager(form, VisualStyle), OuterControl, InnerControl, Contents,
// AddContentWithState, AddContentToWindowContent, ShowContent, HideContent, SaveConfigToStream,
// LoadConfigFromStream).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Docking
{
	/// <summary>
	/// Docks contents in windows along the edges of a host form. Docked windows are placed between
	/// <see cref="OuterControl"/> (kept on the outside, e.g. a status bar) and
	/// <see cref="InnerControl"/> (the control filling the middle).
	/// </summary>
	public class DockingManager
	{
		private readonly ContainerControl _container;

		public DockingManager(ContainerControl container, VisualStyle vs)
		{
			if (container == null)
				throw new ArgumentNullException("container");
			_container = container;
			Style = vs;
			Contents = new ContentCollection(this);
		}

		/// <summary>
		/// Control that stays outside every docked window.
		/// </summary>
		public Control OuterControl { get; set; }

		/// <summary>
		/// Control that stays inside every docked window.
		/// </summary>
		public Control InnerControl { get; set; }

		public ContentCollection Contents { get; }

		internal VisualStyle Style { get; }

		/// <summary>
		/// Shows <paramref name="content"/> alone in a new window docked on the given edge.
		/// </summary>
		public WindowContent AddContentWithState(Content content, State state)
		{
			if (content == null)
				throw new ArgumentNullException("content");
			Detach(content);
			WindowContent window = new WindowContent(state);
			InsertDocked(window);
			content.Visible = true;
			window.AddContent(content);
			return window;
		}

		/// <summary>
		/// Shows <paramref name="content"/> as another tab of an existing window.
		/// </summary>
		public void AddContentToWindowContent(Content content, WindowContent window)
		{
			if (content == null)
				throw new ArgumentNullException("content");
			if (window == null)
				throw new ArgumentNullException("window");
			if (content.Window != window)
				Detach(content);
			content.Visible = true;
			window.AddContent(content);
		}

		/// <summary>
		/// Shows a hidden content again in its window; a content never docked gets a new window on
		/// the right.
		/// </summary>
		public void ShowContent(Content content)
		{
			if (content == null)
				throw new ArgumentNullException("content");
			if (content.Window == null)
			{
				AddContentWithState(content, content.LastState);
				return;
			}
			content.Visible = true;
			content.Window.RefreshPages();
			content.Window.SelectContent(content);
		}

		/// <summary>
		/// Hides a content; its window hides too when nothing in it is left visible.
		/// </summary>
		public void HideContent(Content content)
		{
			if (content == null)
				throw new ArgumentNullException("content");
			content.Visible = false;
			if (content.Window != null)
				content.Window.RefreshPages();
		}

		/// <summary>
		/// Writes, per content, its title, whether it is shown and the size of its window, as XML
		/// in <paramref name="encoding"/>. The stream is left open.
		/// </summary>
		public void SaveConfigToStream(Stream stream, Encoding encoding)
		{
			XmlTextWriter writer = new XmlTextWriter(stream, encoding);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			writer.WriteStartElement("DockingConfig");
			foreach (Content c in Contents)
			{
				writer.WriteStartElement("Content");
				writer.WriteAttributeString("Title", c.Title);
				writer.WriteAttributeString("Visible", c.Visible ? "true" : "false");
				if (c.Window != null)
				{
					writer.WriteAttributeString("Width", c.Window.Width.ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("Height", c.Window.Height.ToString(CultureInfo.InvariantCulture));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}

		/// <summary>
		/// Reads what <see cref="SaveConfigToStream"/> wrote and shows, hides and sizes the
		/// contents whose titles it lists. Unknown titles are skipped.
		/// </summary>
		public void LoadConfigFromStream(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			if (doc.DocumentElement == null)
				return;
			foreach (XmlElement el in doc.DocumentElement.SelectNodes("Content"))
			{
				Content c = Contents[el.GetAttribute("Title")];
				if (c == null)
					continue;
				if (el.GetAttribute("Visible") == "false")
					HideContent(c);
				else
					ShowContent(c);
				int size;
				if (c.Window == null)
					continue;
				if (c.Window.Dock == DockStyle.Right
				    && int.TryParse(el.GetAttribute("Width"), NumberStyles.Integer, CultureInfo.InvariantCulture, out size))
					c.Window.Width = size;
				if (c.Window.Dock == DockStyle.Bottom
				    && int.TryParse(el.GetAttribute("Height"), NumberStyles.Integer, CultureInfo.InvariantCulture, out size))
					c.Window.Height = size;
			}
		}

		/// <summary>
		/// Takes a content out of its window; a window left empty is removed from the host.
		/// </summary>
		internal void Detach(Content content)
		{
			WindowContent window = content.Window;
			if (window == null)
				return;
			window.RemoveContent(content);
			content.Visible = false;
			if (window.Contents.Count == 0)
			{
				_container.Controls.Remove(window.Splitter);
				_container.Controls.Remove(window);
				window.Splitter.Dispose();
				window.Dispose();
			}
		}

		/// <summary>
		/// Adds the window and its splitter to the host so that docking lays them out after the
		/// outer control and before the inner one (docking runs from the back of the z-order).
		/// </summary>
		private void InsertDocked(WindowContent window)
		{
			Control.ControlCollection controls = _container.Controls;
			int position;
			if (InnerControl != null && controls.Contains(InnerControl))
				position = controls.GetChildIndex(InnerControl) + 1;
			else if (OuterControl != null && controls.Contains(OuterControl))
				position = controls.GetChildIndex(OuterControl);
			else
				position = controls.Count;
			controls.Add(window);
			controls.SetChildIndex(window, position);
			controls.Add(window.Splitter);
			controls.SetChildIndex(window.Splitter, position);
		}
	}
}
