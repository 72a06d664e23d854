// A small stand-in for DevAge.Windows.Forms (part of DevAge, used with SourceGrid), written from
// the project's calls: the drop-down list that a grid's combo-box editor shows over a cell.
namespace DevAge.Windows.Forms
{
	/// <summary>The combo box used by SourceGrid's combo-box editor.</summary>
	public class DevAgeComboBox : System.Windows.Forms.ComboBox
	{
	}
}
