// A small stand-in for SourceGrid.Cells.Controllers, written from the project's calls: objects
// that a cell or a whole grid calls when a cell is about to get the focus, when its value is
// changed by the user and when an edit ends.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SourceGrid.Cells.Controllers
{
	/// <summary>Receives a cell's events; the sender is the cell's CellContext.</summary>
	public interface IController
	{
		/// <summary>Called before the cell gets the focus; setting Cancel refuses it.</summary>
		void OnFocusEntering(CellContext sender, CancelEventArgs e);

		/// <summary>Called after the user changed the cell's value.</summary>
		void OnValueChanged(CellContext sender, EventArgs e);

		/// <summary>Called when an edit of the cell has ended.</summary>
		void OnEditEnded(CellContext sender, EventArgs e);
	}

	/// <summary>A controller that raises events; their sender is the cell's CellContext.</summary>
	public class CustomEvents : IController
	{
		public event EventHandler ValueChanged;
		public event EventHandler EditEnded;

		public void OnFocusEntering(CellContext sender, CancelEventArgs e)
		{
		}

		public void OnValueChanged(CellContext sender, EventArgs e)
		{
			ValueChanged?.Invoke(sender, e);
		}

		public void OnEditEnded(CellContext sender, EventArgs e)
		{
			EditEnded?.Invoke(sender, e);
		}
	}

	/// <summary>A controller that keeps the focus (and so editing) away from its cell.</summary>
	public class Unselectable : IController
	{
		public static readonly Unselectable Default = new Unselectable();

		public void OnFocusEntering(CellContext sender, CancelEventArgs e)
		{
			e.Cancel = true;
		}

		public void OnValueChanged(CellContext sender, EventArgs e)
		{
		}

		public void OnEditEnded(CellContext sender, EventArgs e)
		{
		}
	}

	/// <summary>The controllers a grid calls for every one of its cells.</summary>
	public class ControllerContainer
	{
		internal readonly List<IController> Controllers = new List<IController>();

		internal ControllerContainer()
		{
		}

		public void AddController(IController controller)
		{
			if (controller != null && !Controllers.Contains(controller))
				Controllers.Add(controller);
		}
	}
}
