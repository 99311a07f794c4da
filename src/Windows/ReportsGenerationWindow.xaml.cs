/*
 * Code-behind for a window with no logic beyond loading its markup.
 */
using System.Windows;

namespace DRANOVAN.Scanner.Elements.Windows
{
	public partial class ReportsGenerationWindow
	{
		public ReportsGenerationWindow()
		{
			InitializeComponent();
		}
	}
}
