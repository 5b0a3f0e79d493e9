/*
 * Each fact drives the Main scene through the host's text commands (wait, key, click, axis, hover,
 * load) and then checks the HUD text, the sounds and log lines printed, which objects exist and
 * the state of their components. The Play base gives every fact a freshly loaded scene with the
 * enemies' shared drop counters reset. Most facts first call StartGame to get past the title.
 * Frame time is fixed at 1/30 s, so a "wait 1" is 30 frames and the timings below are exact to the
 * frame.
 */
using System.Linq;
using DG.Tweening;
using RenlaDex.Toolkit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One short test a job, played through the Main scene as the program plays it.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void TitleWaitsForAKeyThenStartsTheGame()
    {
        Assert.Contains("[title]", host.Run("wait 1"));
        Assert.True(AudioController.IsPlaying("Theme"));

        // The key output and the wait output are joined so the clock text counts whichever frame
        // first shows it.
        string hud = host.Run("key") + host.Run("wait 1.1");

        Assert.Contains("T-02:59", hud);
        Assert.NotNull(Host.Find("EnemySpawner"));
        Assert.True(Get<Animator>("CameraRig").GetBool("IsPlaying"));
    }

    [Fact]
    public void ClockCountsDown()
    {
        StartGame();

        // The clock reads T-02:59 just after the start, so ten more seconds gives 02:49 and one
        // more gives 02:48; the trailing " |" pins the whole time field.
        Assert.Contains("T-02:49 |", host.Run("wait 10"));
        Assert.Contains("T-02:48 |", host.Run("wait 1"));
    }

    [Fact]
    public void AxesPanTheCameraWithCapDragAndBounds()
    {
        Transform rig = Host.Find("CameraRig").transform;

        host.Run("axis 1 0");
        host.Run("wait 1");
        // Holding the x axis for 30 frames lands just under 2 units, the capped speed after its
        // ramp-up.
        Assert.InRange(rig.position.x, 1.8f, 2f);
        host.Run("axis 0 0");
        host.Run("wait 2");
        // With the axis released, drag carries the rig about half a unit further before it stops.
        Assert.InRange(rig.position.x, 2.4f, 2.6f);
        host.Run("axis 1 1");
        host.Run("wait 5");
        // Holding both axes for 5 s presses the rig against a circular bound, so its distance from
        // the origin ends at exactly 3.
        Assert.Equal(3f, rig.position.magnitude, 3);
    }

    [Fact]
    public void ClickingAGunWalksThePlayerThereThenInteracts()
    {
        StartGame();
        Transform player = Host.Find("Player").transform;

        host.Run("click Gun3");
        // The click only sends the player walking; the gun is toggled on arrival, so it is not
        // firing yet.
        Assert.False(Get<Gun>("Gun3").IsFiring);
        host.Run("wait 1");

        // Within one second the player stands at z = -1, the spot for Gun3, and has stopped
        // running.
        Assert.Equal(-1f, player.position.z, 3);
        Assert.True(Get<Gun>("Gun3").IsFiring);
        Assert.False(Get<Animator>("Player").GetBool("IsRunning"));
    }

    [Fact]
    public void GunTogglesAndItsClipFiresBullets()
    {
        StartGame();
        host.Run("click Gun3");
        host.Run("wait 1");

        string said = Said("wait 2");
        // Four shots in two seconds means one shot every half second.
        Assert.Equal(4, Count(said, "♪ shoot"));
        var bullet = Get<Bullet>("Bullet");
        // Both bounds are squared distances from the origin (the outer one is a radius of 5), so
        // travelled is the bullet's fraction of that squared range.
        float travelled = Mathf.InverseLerp(3.8125f, 25f, bullet.transform.position.sqrMagnitude);
        Assert.InRange(travelled, 0.1f, 0.9f);
        // Damage falls linearly from 1 to 0.1 over that range; for example travelled 0.5 gives 1 -
        // 0.45 = 0.55.
        Assert.Equal(1f - 0.9f * travelled, bullet.Damage, 4);
        // While the gun fires its wire material is lit with _IsLit set to 1.
        Assert.Equal(1, ((Material)Field(Get<Gun>("Gun3"), "wireMaterial")).GetInt("_IsLit"));

        Assert.Contains("Gun3 off", host.Run("click Gun3"));
        Assert.Equal(0, Count(Said("wait 2"), "♪ shoot"));
    }

    [Fact]
    public void EnemiesSpawnAtSpawnPointsWalkInAndComeFaster()
    {
        StartGame();
        var spawner = Object.FindObjectOfType<EnemySpawner>();
        Transform enemy = Host.Find("Enemy").transform;

        // Enemies appear 4.5 units from the origin and walk 0.4 units per second straight toward
        // it, so forward is exactly opposite the direction of their position.
        Assert.Equal(4.5f, enemy.position.magnitude, 1);
        float start = enemy.position.magnitude;
        host.Run("wait 1");
        Assert.Equal(start - 0.4f, enemy.position.magnitude, 2);
        Assert.Equal(-1f, Vector3.Dot(enemy.forward, enemy.position.normalized), 3);
        host.Run("wait 10");
        // After eleven seconds of play the spawner's delay between enemies has come down to 3.8 s.
        Assert.Equal(3.8f, (float)Field(spawner, "spawnDelay"), 3);
    }

    [Fact]
    public void HitsRaiseComboKillsScoreItAndMissesLowerIt()
    {
        StartGame();
        host.Run("click Gun1");

        // Gun1 keeps hitting enemies; the first kill adds the whole combo to a score that started
        // at 0, so the two are equal.
        Assert.True(PlayUntil(() => GameManager.Instance.Score > 0, 8f));
        int combo = GameManager.Instance.Combo;
        Assert.True(combo > 4);
        Assert.Equal(combo, GameManager.Instance.Score);
        host.Run("click Gun1");
        host.Run("click Gun3");
        // With Gun1 off and Gun3 on, shots start missing; the first drop takes 3 off the combo at
        // once.
        Assert.True(PlayUntil(() => GameManager.Instance.Combo < combo, 3f));
        Assert.Equal(combo - 3, GameManager.Instance.Combo);
        host.Run("wait 3");
        // Three more seconds of misses leave the combo at 1, not zero or below.
        Assert.Equal(1, GameManager.Instance.Combo);
    }

    [Fact]
    public void EverySecondDeathDropsACrystalThatGivesEnergyBySize()
    {
        StartGame();
        host.Run("click Gun1");
        // Gun1 runs until some enemy drops a crystal, then is switched off so energy no longer
        // drains.
        Assert.True(PlayUntil(() => Host.Find("Crystal") != null, 20f));
        host.Run("click Gun1");
        host.Run("wait 0.1");
        float energy = GameManager.Instance.CurrentEnergy;

        string said = Said("click Crystal");

        Assert.Contains("♪ Powerup", said);
        // The crystal gives 7.5 energy; the extra 1/30 is the net change over the one frame the
        // click command plays after energy was read.
        Assert.Equal(energy + 7.5f + 1f / 30f, GameManager.Instance.CurrentEnergy, 3);
        Assert.Null(Host.Find("Crystal"));
    }

    [Fact]
    public void EnergyDrainsToZeroThenPowerIsOffForFiveSeconds()
    {
        StartGame();
        host.Run("click Gun3");
        host.Run("wait 1");
        float energy = GameManager.Instance.CurrentEnergy;
        host.Run("wait 1");
        // One firing gun lowers energy by 7 per second.
        Assert.Equal(energy - 7f, GameManager.Instance.CurrentEnergy, 1);

        Assert.True(PlayUntil(() => Host.Hud().Contains("NO POWER"), 20f));
        Assert.Equal(0f, GameManager.Instance.CurrentEnergy);
        Assert.False(Get<Gun>("Gun3").IsFiring);
        // Power stays off for five seconds after energy reaches zero: still off at 4.9 s, back on
        // by 5.1 s.
        Assert.Contains("NO POWER", host.Run("wait 4.9"));
        string said = Said("wait 0.2");

        Assert.Contains("♪ SystemBackOnline", said);
        Assert.Contains("power on", Host.Hud());
        Assert.False(Get<Gun>("Gun3").IsDisabled);
    }

    [Fact]
    public void EnemyNearAGunExplodesAndDamagesIt()
    {
        StartGame();

        // Within seven seconds an enemy reaches Gun1 and explodes; the blast damages Gun1 and
        // leaves Gun2 off, while the player survives.
        string said = Said("wait 7");
        Assert.Contains("♪ Explosion", said);
        Assert.Contains("♪ TurretDamaged", said);
        Assert.Contains("Gun1 damaged, repair 0%", Host.Hud());
        Assert.Contains("Gun2 off", Host.Hud());
        Assert.NotNull(Host.Find("Player"));
    }

    [Fact]
    public void DamagedGunIsRepairedAgainAndAgainAndASecondHitDestroysIt()
    {
        StartGame();
        // With the spawner off, only the enemies already spawned by 6.5 s damage Gun1, so the
        // repairs below are not disturbed.
        Host.Find("EnemySpawner").SetActive(false);
        host.Run("wait 6.5");
        Gun gun = Get<Gun>("Gun1");
        host.Run("click Gun1");

        // Three seconds of repair brings Gun1 to 47%; by six seconds it fires again and the repair
        // display is gone.
        Assert.Contains("Gun1 damaged, repair 47%", host.Run("wait 3"));
        host.Run("wait 3");
        Assert.True(gun.IsFiring);
        Assert.Null(Host.Find("RepairUI"));

        gun.Explode();
        // Two hits with no frame between them leave the gun only damaged, so clicking it starts a
        // new repair.
        gun.Explode();
        host.Run("click Gun1");
        Assert.Contains("Gun1 damaged, repair 1%", Host.Hud());
        host.Run("wait 5.1");
        Assert.True(gun.IsFiring);

        gun.Explode();
        host.Run("wait 0.2");
        // The same two hits 0.2 s apart destroy the gun.
        gun.Explode();
        Assert.Contains("Gun1 destroyed", Host.Hud());
    }

    [Fact]
    public void UpgradeCrystalsBuyUpgradesAtTheShip()
    {
        StartGame();
        // An upgrade crystal drops within forty seconds of play; collecting it gives one.
        Assert.True(PlayUntil(() => Host.Find("UpgradeCrystal") != null, 40f));
        Assert.Contains("upgrade crystals 1", host.Run("click UpgradeCrystal"));

        host.Run("click Ship");
        host.Run("hover RateOfFire");
        // Hovering the button for 0.3 s shows its description together with the available count.
        Assert.Contains("ShipPanel: 1 upgrade available Guns fire faster", host.Run("wait 0.3"));
        Assert.Contains("upgrade crystals 0", host.Run("click RateOfFire"));
        // One rate-of-fire upgrade raises the turret animator's FireMultiplier by 5%, to 1.05, and
        // the button is disabled once no crystals are left.
        Assert.Equal(1.05f, Get<Animator>("Turret").GetFloat("FireMultiplier"), 3);
        Assert.False(Get<Button>("RateOfFire").interactable);
        // The one frame of "wait 0" is enough for the panel to start sliding out after the
        // purchase.
        Assert.Contains("ShipPanel sliding", host.Run("wait 0"));
    }

    [Fact]
    public void PanelsSlideInAndOutAndPowerButtonsSetTheGunsOutput()
    {
        StartGame();

        Assert.Contains("GunPanel sliding", host.Run("click Gun2"));
        Assert.NotNull(Host.Find("TargetIndicator"));
        // A freshly opened gun panel selects Power0 after a tenth of a second.
        Assert.Contains("GunPanel: Power0 selected", host.Run("wait 0.1"));
        Assert.Contains("GunPanel: Power2 selected", host.Run("click Power2"));
        Assert.Equal(2, Get<Gun>("Gun2").PowerOutput);

        host.Run("click Ship");
        host.Run("wait 0.1");
        // Clicking the ship slides the gun panel out to y = -200 within 0.1 s and removes the
        // target indicator.
        Assert.Equal(-200f, Get<RectTransform>("GunPanel").anchoredPosition.y);
        Assert.Null(Host.Find("TargetIndicator"));
    }

    [Fact]
    public void ShipExplodingEndsTheGameAndAKeyReloadsTheTitle()
    {
        StartGame();
        host.Run("wait 3");
        var enemy = Host.Find("Enemy").GetComponent<ForwardMover>();

        Get<Ship>("Ship").Explode();
        string said = Said("wait 4.2");

        // The ship's explosion stops enemy movers, removes the spawner, plays GameOver and cuts
        // power.
        Assert.False(enemy.enabled);
        Assert.Null(Host.Find("EnemySpawner"));
        Assert.Contains("♪ GameOver", said);
        Assert.Contains("NO POWER", Host.Hud());
        GameManager before = GameManager.Instance;
        Assert.Contains("[title]", host.Run("key"));
        // The key reloads the scene, so a new GameManager replaces the old one.
        Assert.NotSame(before, GameManager.Instance);
    }

    [Fact]
    public void ExtractionExplodesEveryEnemyAndTakesThePlayer()
    {
        // An eight-second game makes the extraction happen within the few seconds played here.
        typeof(GameManager).GetField("gameLength", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(GameManager.Instance, 8f);
        StartGame();

        string said = Said("wait 3.1");
        Assert.NotNull(Host.Find("ExtractionShip"));
        said += Said("wait 5.5");

        Assert.Contains("♪ ExtractionTeamApproaching", said);
        Assert.Contains("EXTRACTION SUCCESSFUL", said);
        // Extraction explodes every enemy and disables the player; four seconds later a key
        // returns to the title.
        Assert.Null(Host.Find("Enemy"));
        Assert.False(Object.FindObjectOfType<Player>().enabled);
        Assert.Contains("[title]", host.Run("wait 4") + host.Run("key"));
    }

    [Fact]
    public void MountedTurretAimsAtTheNearestEnemyAndFiresAtItsRate()
    {
        StartGame();
        Transform enemy = Host.Find("Enemy").transform;
        // The enemy is frozen once it comes within z < 2.15, keeping it in the turret's range as a
        // fixed target.
        PlayUntil(() => enemy.position.z < 2.15f, 6f);
        enemy.GetComponent<ForwardMover>().enabled = false;

        string said = Said("wait 2");

        Transform head = Host.Find("Head").transform;
        // A dot below -0.95 puts the head's forward within about 18 degrees of pointing directly
        // away from the enemy.
        Assert.True(Vector3.Dot(head.forward, (enemy.position - head.position).normalized) < -0.95f);
        // Two Hit_Hurt sounds in two seconds means one shot per second.
        Assert.Equal(2, Count(said, "♪ Hit_Hurt"));
    }

    [Fact]
    public void EffectsSpinDepthExplodeAndVanish()
    {
        Transform radar = Host.Find("Radar").transform;
        host.Run("wait 1");
        // Before the game starts the radar already spins, 45 degrees in its first second.
        Assert.Equal(45f, System.MathF.Acos(Vector3.Dot(radar.rotation * new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 0f))) * Mathf.Rad2Deg, 1);
        Assert.Equal(DepthTextureMode.Depth, Get<Camera>("Main Camera").depthTextureMode);

        StartGame();
        Assert.True(PlayUntil(() => Host.Find("Explosion") != null, 8f));
        var fireball = Get<MeshRenderer>("Fireball");
        // One frame lets the new explosion set its first material before it is read.
        Engine.Frame();
        Assert.Equal("Flash", fireball.sharedMaterial.name);
        host.Run("wait 0.1");
        // The fireball steps from Flash to Fire to Smoke every 0.1 s, and 0.1 s after Smoke the
        // explosion is gone.
        Assert.Equal("Fire", fireball.sharedMaterial.name);
        host.Run("wait 0.1");
        Assert.Equal("Smoke", fireball.sharedMaterial.name);
        host.Run("wait 0.1");
        Assert.Null(Host.Find("Explosion"));
        GameObject particles = Host.Find("DeathParticles");
        host.Run("wait 3.5");
        // The death particles stay active for 3.5 s and are switched off by 3.8 s.
        Assert.True(particles.activeSelf);
        host.Run("wait 0.3");
        Assert.False(particles.activeSelf);
    }

    [Fact]
    public void Benchmark03SpawnsTextMeshProOrTextMeshLabels()
    {
        // The first number picks the label kind (0 for TextMeshPro, 1 for TextMesh) and the second
        // is how many labels to spawn.
        host.Run("load Benchmark03 0 5");
        host.Run("wait 0.1");
        Assert.Equal(5, Engine.Objects.Count(go => go.GetComponent<TextMeshPro>()?.text == "@"));

        host.Run("load Benchmark03 1 3");
        host.Run("wait 0.1");
        TextMesh[] labels = Engine.Objects.Select(go => go.GetComponent<TextMesh>()).Where(t => t != null).ToArray();
        Assert.Equal(3, labels.Length);
        // TextMesh labels render with the Arial font's material.
        Assert.Equal("Arial Material", labels[0].GetComponent<Renderer>().sharedMaterial.name);
    }

    [Fact]
    public void LibraryCalls()
    {
        var smooth = new SmoothVector3 { Target = new Vector3(10f, 0f, 0f) };
        float first = smooth.Update(0.1f).x;
        Assert.InRange(first, 0.01f, 10f);
        smooth.Stop();
        // After Stop, an Update toward the same target leaves the value where it was.
        Assert.Equal(smooth.Current.x, smooth.Update(0.1f, smooth.Target).x, 4);

        Assert.True(Get<Gun>("Gun1").IsSameOrSubclassOf<PlayerTarget>());
        // The check covers interfaces as well as base classes.
        Assert.True(Get<Gun>("Gun1").IsSameOrSubclassOf<IExplodable>());
        Assert.False(Get<Ship>("Ship").IsSameOrSubclassOf<Gun>());
    }
}
