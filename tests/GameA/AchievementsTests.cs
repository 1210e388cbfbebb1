/*
 * Tests how the achievements database reads its table: each case writes Resources/Achievements.csv
 * under the data path, then adding the database component makes it read that file when it wakes.
 * Rows are read until the first blank id, and one unparsable number leaves the table null, even
 * though LoadedFromDB still reports true.
 */
using UnityEngine;
using Xunit;

/// <summary>The achievements table read from the bundled "Achievements" CSV when its database wakes.</summary>
public class AchievementsTests
{
	/// <summary>
	/// The engine reset comes first so that the new component wakes against the file just written.
	/// </summary>
	private static AchievementsDatabase LoadDatabase(string a_Csv)
	{
		EngineHost.Reset();
		string l_Folder = System.IO.Path.Combine(Application.dataPath, "Resources");
		System.IO.Directory.CreateDirectory(l_Folder);
		System.IO.File.WriteAllText(System.IO.Path.Combine(l_Folder, "Achievements.csv"), a_Csv);
		return new GameObject("Achievements").AddComponent<AchievementsDatabase>();
	}

	[Fact]
	public void RowsAreReadUpToTheFirstBlankIdAndFoundById()
	{
		// Row 1 has no icon field and reads as an empty icon; row 2 keeps its quoted comma; the
		// blank-id row stops reading, so id 3 is never found.
		AchievementsDatabase l_Database = LoadDatabase("id,title,desc,steam,max,icon\n1,First,Do it,FIRST,1\n2,Second,\"Do it, twice\",SECOND,2,icon2\n,,,,\n3,Ignored,x,y,1\n");

		Assert.True(l_Database.LoadedFromDB);
		Assert.Equal(2, l_Database.GetAllAchievements().Count);
		Assert.Equal("Do it, twice", l_Database.GetData(2).description);
		Assert.Equal("icon2", l_Database.GetData(2).steamIcon);
		Assert.Equal(string.Empty, l_Database.GetData(1).steamIcon);
		Assert.Null(l_Database.GetData(3));
	}

	[Fact]
	public void ABadNumberDropsTheWholeTable()
	{
		// "one" in the max column cannot be parsed, so the whole table comes back null.
		AchievementsDatabase l_Database = LoadDatabase("id,title,desc,steam,max\n1,First,Do it,FIRST,one\n");

		Assert.True(l_Database.LoadedFromDB);
		Assert.Null(l_Database.GetAllAchievements());
	}
}
