using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class RunnerTests : GameTest
{
    static string[] Sections() => Player.scene.Where(o => o.name.StartsWith("Group")).Select(o => o.name + o.transform.position).ToArray();

    [Fact]
    public void SceneStartStoresDefaultsShowsTheMenuAndBuildsTheLevel()
    {
        string printed = Load(0);

        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "currentLevel", "vibe", "sound", "noads" }.Select(PlayerPrefs.GetInt));
        Assert.All(new[] { "startGame", "removeAds", "setting", "leaderboard" }, name => Assert.True(Shown(name)));
        Assert.All(new[] { "sound", "vibrate", "restore", "progress_bar" }, name => Assert.False(Shown(name)));
        var sections = Sections();
        Assert.Equal(5, sections.Length);
        for (int i = 0; i < 5; i++)
        {
            int section = PlayerPrefs.GetInt("section" + i);
            Assert.InRange(section, 1, 22);
            Assert.Equal("Group" + section + "(Clone)" + new Vector3(0, 0, 20 + 17 * i), sections[i]);
        }
        var level = Find<LevelManager>("LevelManager");
        Assert.Equal(2, PlayerPrefs.GetInt("colorset"));
        Assert.Equal("#3498DB #2E86C1 #1B4F72 #1B4F72 #EEF3F7", string.Join(" ", new[] { level.blockMaterial1, level.blockMaterial2,
            level.edgeMaterial, level.edge2Material, level.floorMaterial }.Select(m => m.color)));
        Assert.Equal(level.blockMaterial1, Player.scene.First(o => o.name == "Block").GetComponent<MeshRenderer>().material);
        Assert.Equal(1.2f, Find("i_shield").transform.localScale.x);
        Assert.Equal(2.5f, Find<NavMeshAgent>("Hero").speed);
        Assert.Contains("Banner ad YOUR_ADMOB_ANDROID_BANNER_ID shown", printed);
        Assert.Contains("TC-HandleFullAdLoaded", printed);
        Assert.Contains("TC-HandleRewardBasedVideoLoaded", printed);
        Assert.Contains("TC-InApp-OnInitialized: PASS", printed);
        Assert.Contains("TC-Leaderboard-Authentication Success", printed);

        Load(0);
        Assert.Equal(sections, Sections());
    }
}
