using Xunit;

namespace OrcaCustomActions.Win32.Tests
{
	public class Registry64KeyTests
	{
		[Fact]
		public void ACreatedKeyKeepsTheValuesSetOnIt()
		{
			using (var key = Registry64Key.CreateKey(Registry64Key.RootKeys.CURRENT_USER, @"Software\Tests\Created", RegSAM.Read | RegSAM.Write))
			{
				Assert.Equal(0, key.SetValue("Name", "Hull 7"));
				Assert.Equal(0, key.SetDWORDValue("Count", 3));
				Assert.Equal("Hull 7", key.GetStringValue("Name"));
			}
			using (var again = Registry64Key.OpenKey(Registry64Key.RootKeys.CURRENT_USER, @"Software\Tests\Created", RegSAM.Read))
			{
				Assert.Equal("Hull 7", again.GetStringValue("Name"));
				// A DWORD value reads back as null through GetStringValue.
				Assert.Null(again.GetStringValue("Count"));
			}
		}

		[Fact]
		public void OpeningAKeyThatIsNotThereGivesNull()
		{
			// A key that is not there gives null and does not throw.
			Assert.Null(Registry64Key.OpenKey(Registry64Key.RootKeys.LOCAL_MACHINE, @"Software\NotThere", RegSAM.Read));
		}

		[Fact]
		public void ALongStringIsReadBackWhole()
		{
			// 3000 characters, so any cut in the read makes the strings differ.
			string text = new string('x', 3000);
			using (var key = Registry64Key.CreateKey(Registry64Key.RootKeys.CURRENT_USER, @"Software\Tests\Long", RegSAM.Read | RegSAM.Write))
			{
				key.SetValue("Text", text);
				Assert.Equal(text, key.GetStringValue("Text"));
			}
		}
	}
}
