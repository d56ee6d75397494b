using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's features through the start program's scenes, each test in its own data folder
public class GameTests
{
    private readonly StringWriter screen = new StringWriter();
    private Runner game;

    public GameTests()
    {
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        game = new Runner(screen);
    }

    private void Do(params string[] lines)
    {
        foreach (string line in lines) game.Do(line);
    }

    private string Screen()
    {
        screen.GetStringBuilder().Clear();
        game.Do("print");
        return screen.ToString();
    }

    private void Host()
    {
        Do("type NameInput Alice", "type MatchName Arena", "choose PlayerCount 1", "click Start", "wait 2");
    }

    private static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    private static T Field<T>(object target, string name) => (T)Scenes.Field(target, name).GetValue(target);

    private static Vector3 AgentPosition => GameObject.FindGameObjectWithTag("PlayerAgent").transform.position;

    private static void Near(Vector3 expected, Vector3 actual, float within = 0.3f)
    {
        Assert.True((expected - actual).magnitude <= within, "expected " + expected + ", was " + actual);
    }

    private static void Kill(string name)
    {
        Get<Health>(name).DecreaseHealth(1000);
    }

    [Fact]
    public void NameIsSavedShownAgainAndCarriedIntoTheGame()
    {
        Do("type NameInput Alice");
        game = new Runner(screen);
        Assert.Equal("Alice", Get<InputField>("NameInput").text);
        Do("type MatchName Arena", "click Start", "wait 2");
        Assert.Contains("LocalPlayer/Agent/Name: Alice", Screen());
        Assert.Equal(new[] { "Alice" }, Field<System.Collections.Generic.List<string>>(Get<SavedData>("GameData"), "playerNameList"));
    }

    [Fact]
    public void HostingLoadsTheLevelWithTheLocalPlayer()
    {
        Host();
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.True(Get<NetworkIdentity>("LocalPlayer").isLocalPlayer);
        Assert.True(Get<NetworkManagerExtended>("NetworkManager").localPlayer);
        Assert.NotNull(Get<CanvasController>("LocalPlayer").GetHpSlider());
    }

    [Fact]
    public void ServerListListsTheMatchesAndRefreshes()
    {
        Host();
        Do("click BackToMenu", "wait 2");
        Assert.Contains("GameInfo(Clone)/MatchName: Arena", Screen());
        Assert.Contains("GameInfo(Clone)/Players: 1/2", Screen());
        NetworkManager.singleton.matchMaker.CreateMatch("Other", 4, true, "", "", "", 0, 0, (success, info, match) => { });
        Do("click Refresh", "wait 1");
        Assert.Contains("GameInfo(Clone)/MatchName: Other", Screen());
        Assert.Equal(2, Object.FindObjectsOfType<GameInfo>().Length);
        //A failed request keeps the list
        Get<ServerList>("ServerList").OnMatchList(false, "", null);
        Do("wait 1");
        Assert.Equal(2, Object.FindObjectsOfType<GameInfo>().Length);
    }

    [Fact]
    public void JoiningAListedMatchStartsTheClient()
    {
        Host();
        Do("click BackToMenu", "wait 2", "click Join", "wait 2");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.False(Get<PlayerController>("LocalPlayer").isServer);
        Assert.Equal(2, NetworkManager.singleton.matches[0].currentSize);
    }

    [Fact]
    public void ExitQuits()
    {
        Do("click Exit");
        Assert.True(game.Quit);
    }

    [Fact]
    public void BackToMenuStopsTheHost()
    {
        Host();
        Do("click BackToMenu", "wait 1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(NetworkServer.active);
        Assert.Null(GameObject.Find("LocalPlayer"));
    }

    [Fact]
    public void LeftMouseMovesThePlayerPlacesTheFlagAndTheCameraFollows()
    {
        Host();
        Do("mouse 0 5 0 60");
        Near(new Vector3(5, 0, 0), AgentPosition);
        Near(new Vector3(5, 0, 0), GameObject.Find("TargetFlag(Clone)").transform.position, 0.6f);
        Near(new Vector3(5, 20, 0), GameObject.FindGameObjectWithTag("LocalPlayerCamera").transform.position);
        Do("mouse 2 5 10");
        Transform muzzle = Get<PlayerGun>("LocalPlayer").bulletSpawnLocation.transform;
        Near(new Vector3(0, 0, 1), muzzle.rotation * Vector3.forward, 0.01f);
    }

    [Fact]
    public void GunsChangeByKeyAndFireAtTheirRate()
    {
        Host();
        Do("mouse 2 0 -10", "wait 25", "key Space 50");
        Assert.Single(Object.FindObjectsOfType<Bullet>());
        Do("key Alpha2", "key Space");
        Assert.Equal(GunInfo.WeaponType.shotgun, Get<PlayerGun>("LocalPlayer").CurrentWeaponType);
        Assert.Equal(6, Object.FindObjectsOfType<Bullet>().Length);
        Do("key Alpha4", "key Space 50");
        Assert.Equal(GunInfo.WeaponType.machinegun, Get<PlayerGun>("LocalPlayer").CurrentWeaponType);
        Assert.InRange(Object.FindObjectsOfType<Bullet>().Length, 6 + 8, 6 + 13);
    }

    [Fact]
    public void ABulletLowersTheHealthOfWhatItHits()
    {
        Host();
        Get<UnityEngine.AI.NavMeshAgent>("Guard").speed = 0;
        Vector3 guard = GameObject.Find("Guard").transform.position;
        Do("mouse 2 " + guard.x + " " + guard.z, "wait 25", "key Space");
        Do("wait 60");
        Assert.Equal(40, Get<Health>("Guard").CurrentHealth);
    }

    [Fact]
    public void GrenadesAreThrownBlinkExplodeAndArePickedUp()
    {
        Host();
        Do("mouse 1 5 5");
        Assert.Contains("Grenades: 4", Screen());
        Light blink = GameObject.Find("lightPoint").GetComponent<Light>();
        float intensity = blink.intensity;
        Do("wait 3");
        Assert.NotEqual(intensity, blink.intensity);
        Do("wait 80");
        Assert.Empty(Object.FindObjectsOfType<Grenade>());

        Get<GrenadeLauncher>("LocalPlayer").ThrowGrenade(Vector3.zero, AgentPosition, Vector3.zero);
        Do("wait 80");
        Assert.Contains("HP: 60", Screen());

        Do("mouse 1 5 5", "mouse 1 5 5", "mouse 1 5 5", "mouse 1 5 5", "mouse 1 5 5");
        Assert.Contains("Grenades: 0", Screen());
        Assert.Equal(4, Object.FindObjectsOfType<Grenade>().Length);

        Scenes.Set(Get<EnemyAI>("Guard"), "grenadeDropPercentage", 100f);
        Kill("Guard");
        Vector3 drop = GameObject.Find("DroppableGrenade(Clone)").transform.position;
        Do("mouse 0 " + drop.x + " " + drop.z + " 250");
        Assert.Contains("Grenades: 1", Screen());
    }

    [Fact]
    public void SpawnPointsSpawnTheirEnemyEachInterval()
    {
        Host();
        Do("wait 490");
        Assert.Null(GameObject.Find("Ranged(Clone)"));
        Do("wait 20");
        Assert.Single(Object.FindObjectsOfType<EnemyAI>(), e => e.name == "Ranged(Clone)");
    }

    [Fact]
    public void EnemiesPatrolSpotTheNearestPlayerChaseAndShoot()
    {
        Host();
        UnityEngine.AI.NavMeshAgent guard = Get<UnityEngine.AI.NavMeshAgent>("Guard");
        Do("wait 400");
        Assert.Equal(10, guard.transform.position.x, 0.01f);
        Assert.Contains(guard.destination.z, new[] { 10f, 25f });
        Assert.Equal(100, Get<Health>("LocalPlayer").CurrentHealth);
        Do("mouse 0 10 17 150");
        Near(AgentPosition, guard.destination);
        Assert.True(Get<Health>("LocalPlayer").CurrentHealth < 100);
    }

    [Fact]
    public void EnemiesThatAreNotTheServerInterpolateToTheServersPlace()
    {
        Host();
        Do("click BackToMenu", "wait 2", "click Join", "wait 2");
        EnemyAI guard = Get<EnemyAI>("Guard");
        guard.GetType().GetMethod("RpcSyncAgentTarget", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(guard, new object[] { new Vector3(10, 0, 12), Quaternion.identity });
        Do("wait 2");
        Near(new Vector3(10, 0, 10.8f), guard.transform.position, 0.01f);
        Do("wait 5");
        Near(new Vector3(10, 0, 12), guard.transform.position, 0.01f);
    }

    [Fact]
    public void BossChangesPhaseAt80And50And20PercentAndItsDeathIsVictory()
    {
        Host();
        NetworkManager.singleton.ServerChangeScene("BossLevel");
        Do("wait 2");
        Gun gun = Get<Gun>("Boss");
        Assert.Equal(GunInfo.WeaponType.pistol, gun.CurrentWeaponType);
        Get<Health>("Boss").DecreaseHealth(100);
        Do("wait 1");
        Assert.Equal(GunInfo.WeaponType.pistol, gun.CurrentWeaponType);
        Get<Health>("Boss").DecreaseHealth(1);
        Do("wait 1");
        Assert.Equal(GunInfo.WeaponType.shotgun, gun.CurrentWeaponType);
        Assert.Equal(0.2f, gun.FireInterval);
        Get<UnityEngine.AI.NavMeshAgent>("Boss").Warp(new Vector3(0, 0, 10));
        Do("wait 10");
        Assert.NotEmpty(Object.FindObjectsOfType<Grenade>());
        Get<Health>("Boss").DecreaseHealth(150);
        Do("wait 1");
        Assert.Equal(GunInfo.WeaponType.machinegun, gun.CurrentWeaponType);
        Assert.Equal(0.02f, gun.FireInterval);
        Get<Health>("Boss").DecreaseHealth(150);
        Do("wait 1");
        Assert.Equal(GunInfo.WeaponType.shotgun, gun.CurrentWeaponType);
        Kill("Boss");
        Do("wait 1");
        Assert.Contains("Victory!", Screen());
        //The name is counted again in the new level, so the record has two players
        Do("click BackToMenu", "wait 2", "click Top2");
        Assert.Contains(", True, 10, 0, 1, ", Get<Text>("StatisticsText").text);
    }

    [Fact]
    public void ADeadPlayerRespawnsAtTheNearestFlagUnlessAllAreDead()
    {
        Host();
        //A second player counts itself alive as it starts
        Get<GameController>("GameData").UpdatePlayersAliveCount(1);
        Do("mouse 0 15 0 150");
        Kill("LocalPlayer");
        Do("wait 1");
        Assert.Contains("LocalPlayer/Canvas/Dead: You died", Screen());
        Assert.Null(GameObject.FindGameObjectWithTag("PlayerAgent"));
        Do("wait 150");
        Assert.DoesNotContain("You died", Screen());
        Near(new Vector3(20, 0, 0), AgentPosition);
        Assert.Equal(100, Get<Health>("LocalPlayer").CurrentHealth);

        Get<GameController>("GameData").UpdatePlayersAliveCount(-1);
        Kill("LocalPlayer");
        Do("wait 2");
        Assert.Contains("LocalPlayer/Canvas/GameOver: Game over", Screen());
        Assert.DoesNotContain("You died", Screen());
        Do("wait 600");
        Assert.Null(GameObject.FindGameObjectWithTag("PlayerAgent"));
    }

    [Fact]
    public void KillsAndDeathsAreCountedAndGameOverSavesOneRecord()
    {
        Host();
        Kill("Guard");
        Do("wait 1");
        Assert.Contains("Score: 10", Screen());
        Kill("LocalPlayer");
        Do("wait 1", "click BackToMenu", "wait 2", "click Top1");
        string[] rows = Get<Text>("StatisticsText").text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(2, rows.Length);
        Assert.StartsWith("1, 1, Alice, False, 10, 1, 1, ", rows[1]);
    }

    [Fact]
    public void EnteringTheLevelChangerLoadsTheBossLevelWithThePlayer()
    {
        Host();
        Do("mouse 0 30 0 300");
        Assert.Equal("BossLevel", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("LocalPlayer"));
        Assert.Equal(1, Field<int>(Get<GameController>("GameData"), "playersAlive"));
    }

    [Fact]
    public void StatisticsShowTheBestTenForAPlayerCountTheDailyTimeAndDelete()
    {
        SQLite sql = Get<SQLite>("Statistics");
        for (int score = 1; score <= 12; score++) sql.InsertSaveData(2, "A,B", false, score, 0, 0, 1.5f);
        sql.InsertSaveData(1, "C", true, 99, 0, 0, 2f);
        Do("click Top2");
        string[] rows = Get<Text>("StatisticsText").text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal("id|players|playerName|finishedGame|score|playerDeaths|enemiesKilled|gameDuration|date", rows[0]);
        Assert.Equal(11, rows.Length);
        Assert.StartsWith("12, 2, A,B, False, 12, ", rows[1]);
        Assert.StartsWith("3, 2, A,B, False, 3, ", rows[10]);
        Do("click DailyTime");
        Assert.EndsWith(", 20, 13, 1.5384616\n", Get<Text>("StatisticsText").text);
        Do("click DeleteData", "click Top2");
        Assert.Single(Get<Text>("StatisticsText").text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void EffectsChangeColourScrollAndFade()
    {
        Transform background = GameObject.Find("Background").transform;
        Do("wait 99");
        Near(new Vector3(5, 0, 0), background.position, 0.01f);
        Do("wait 102");
        Assert.True(background.position.x < 0.2f);

        Host();
        Image blank = GameObject.Find("Blank").GetComponent<Image>();
        Light light = GameObject.Find("LampLight").GetComponent<Light>();
        Color colour = light.color;
        Do("wait 50");
        Assert.Equal(0.5f, blank.color.a, 0.05f);
        Assert.True(light.color != colour);
        Do("wait 60");
        Assert.Equal(0, blank.color.a);
    }
}
