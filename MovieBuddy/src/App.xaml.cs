using System.Windows;

namespace MovieBuddy
{
	public partial class App : Application
	{
	}
}
