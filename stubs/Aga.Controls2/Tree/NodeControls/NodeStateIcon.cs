// A small stand-in for Aga.Controls2.Tree.NodeControls, written from the project's calls: an icon
// on each node, taken from an Image property of the node's item, or a folder or leaf glyph.
using System.Drawing;

namespace Aga.Controls2.Tree.NodeControls
{
	/// <summary>Shows the node's image, or a closed folder, open folder or leaf.</summary>
	public class NodeStateIcon : BindableControl
	{
		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			Image image = IsBound ? GetValue(node) as Image : null;
			return image != null ? image.Size : new Size(16, 16);
		}

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			Rectangle rect = GetBounds(node, context);
			Graphics g = context.Graphics;
			Image image = IsBound ? GetValue(node) as Image : null;
			if (image != null)
			{
				g.DrawImage(image, rect.Location);
				return;
			}
			if (node.IsLeaf || !node.CanExpand)
			{
				// A sheet of paper.
				Rectangle sheet = new Rectangle(rect.X + 3, rect.Y + 1, 10, 13);
				g.FillRectangle(Brushes.White, sheet);
				g.DrawRectangle(Pens.Gray, sheet);
				g.DrawLine(Pens.Silver, sheet.X + 2, sheet.Y + 4, sheet.Right - 2, sheet.Y + 4);
				g.DrawLine(Pens.Silver, sheet.X + 2, sheet.Y + 7, sheet.Right - 2, sheet.Y + 7);
				return;
			}
			// A folder, drawn open when the node is expanded.
			Rectangle folder = new Rectangle(rect.X + 1, rect.Y + 4, 14, 10);
			using (Brush brush = new SolidBrush(Color.FromArgb(240, 200, 90)))
			{
				g.FillRectangle(brush, rect.X + 1, rect.Y + 2, 6, 3);
				g.FillRectangle(brush, folder);
			}
			g.DrawRectangle(Pens.Peru, folder);
			if (node.IsExpanded)
				g.DrawLine(Pens.Peru, folder.X + 2, folder.Y + 3, folder.Right, folder.Y + 3);
		}
	}
}
