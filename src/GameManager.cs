/*
 * Central game state. It holds the energy pool, combo and score, upgrade crystals and the
 * countdown clock, and it reacts to gameplay messages. Start runs Menu, which waits for the camera
 * animation and a key or click, then activates the spawner and UI and starts Clock. When the clock
 * expires it broadcasts ExtractionSuccessful and runs GameOver; PlayerExploded or ShipExploded run
 * GameOver directly. Each frame, Update drains energy per firing gun or recharges when none fire.
 * It clamps the energy, plays warnings when thresholds are crossed and broadcasts OutOfPower at
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public Animator cameraAnimator;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached in the static field. Returns null if
    /// the scene has no GameManager.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameManager>();
            }

            return instance;
        }
    }

    private static GameManager instance;
    
    [SerializeField] private float initialEnergy = 100.0f;
    private float currentEnergy = 0;
    public float CurrentEnergy => currentEnergy;
    /// <summary>
    /// This is a fraction from 0 to 1 because currentEnergy is clamped to the range 0 to
    /// initialEnergy. For example, 25 of 100 gives 0.25, the critical threshold used in Update.
    /// </summary>
    public float CurrentEnergyPercentage => currentEnergy / initialEnergy;


    public float rateOfFireIncrease = 0.05f;
    /// <summary>
    /// Starts at 1 and is capped at 3.0 by UpgradeRateOfFire.
    /// </summary>
    private float gunRateOfFire = 1f;

    public float rechargeRateIncrease = 0.1f;
    public float radarSpeedIncrease = 0.1f;
    private float radarSpeed = 1f;

    [SerializeField] private float baseEnergyDrain = 2.0f;
    [SerializeField] private float energyUsagePerSecondPerGun = 5.0f;
    [SerializeField] private float solarPowerStrength = 1.0f;
    [SerializeField] private float gameLength = 180.0f;

    bool energyLevelsChanged = false;
    int numberOfGunsFiring = 0;
    float additionalRechargeAmount = 0;

    int combo = 1;
    int score = 0;
    public int Combo => combo;
    public int Score => score;

    bool comboUpdated = false;
    /// <summary>
    /// GameManager sets this flag whenever combo changes, but it never clears it.
    /// </summary>
    public bool ComboUpdated
    {
        get => comboUpdated;
        set => comboUpdated = value;
    }

    bool scoreUpdated = false;
    public bool ScoreUpdated
    {
        get => scoreUpdated;
        set => scoreUpdated = value;
    }
    [SerializeField] private UpgradeCrystalUI upgradeCrystalUI;
    [SerializeField] private ShipUIPanel shipUIPanel;
    [SerializeField] TextMeshProUGUI clockText;
    [SerializeField] GameObject extractionShip;
    public GameObject mainCanvasGO;

    /// <summary>
    /// Each upgrade spends one crystal through the UpgradeCrystals setter, which also refreshes
    /// both UI counters.
    /// </summary>
    public void UpgradeRateOfFire()
    {
        UpgradeCrystals--;
        gunRateOfFire += rateOfFireIncrease;
        // With the default 0.05 step, 40 upgrades reach the 3.0 cap. The capped value is
        // broadcast, and Gun applies it as the animator FireMultiplier.
        gunRateOfFire = Mathf.Min(gunRateOfFire, 3.0f);
        MessageDispatcher.SendMessage(this, Messages.TurretFireUpgraded, gunRateOfFire, 0.0f);
    }

    public void UpgradeRechargeRate()
    {
        UpgradeCrystals--;
        // This is added to solarPowerStrength only in Update's recharge branch, so it has an
        // effect only while no gun is firing.
        additionalRechargeAmount += rechargeRateIncrease;
    }

    public void UpgradeSignalStrength()
    {
        UpgradeCrystals--;
        radarSpeed += radarSpeedIncrease;
    }
    int upgradeCrystals = 0;
    public int UpgradeCrystals
    {
        get => upgradeCrystals;
        // Every write pushes the new count to both UI elements, so changes should go through this
        // property rather than the field.
        set
        {
            upgradeCrystals = value;
            upgradeCrystalUI.UpdateCount(upgradeCrystals);
            shipUIPanel.UpdateUpgradeCount(upgradeCrystals);
        }
    }


    bool gameOver = false;
    void Awake()
    {
        // Energy starts full.
        currentEnergy = initialEnergy;
        energyLevelsChanged = true;
        // The theme starts only if it is not already playing, so a new GameManager does not start
        // a second copy.
        if (AudioController.IsPlaying("Theme") == false)
        {
            AudioController.Play("Theme");
        }
    }
    /// <summary>
    /// This field is static, so it keeps its value across scene reloads. This class only reads it.
    /// </summary>
    static bool showMenu = true;
    void Start()
    {
        if (showMenu == true)
        {
            StartCoroutine(Menu());
        }
    }

    IEnumerator Menu()
    {
        // Waits for the camera animator's base layer to reach WaitingForInput, then for any key or
        // left click, then one more second.
        yield return new WaitUntil(()=> {return cameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("WaitingForInput");});
        yield return new WaitUntil(()=> {return Input.anyKeyDown || Input.GetMouseButtonDown(0);});
        yield return new WaitForSeconds(1.0f);
        cameraAnimator.SetBool("IsPlaying", true);
        // If the spawner was inactive, activating it runs its Start and begins spawning.
        enemySpawner.gameObject.SetActive(true);
        mainCanvasGO.SetActive(true);

        StartCoroutine(Clock());
    }

    IEnumerator Clock()
    {
        float currentTime = gameLength;
        int previousSeconds = 0;
        while(currentTime > 0.0f)
        {
            currentTime -= Time.deltaTime;
            // Within the last 5 seconds the extraction ship is shown once; activeSelf prevents
            // repeats. The 0.5 second wait is not subtracted from currentTime, because only the
            // next frame's deltaTime is taken off.
            if(currentTime <= 5.0f && !extractionShip.activeSelf)
            {
                extractionShip.SetActive(true);
                AudioController.StopCategory("Computer", 0.25f);
                yield return new WaitForSeconds(0.5f);
                AudioController.Play("ExtractionTeamApproaching");
            }
            if(currentTime <= 0.0f)
            {
                currentTime = 0.0f;
            }
            // The clock text is rebuilt only when the whole second changes. For example, 125.4
            // seconds gives 2 minutes and 5 seconds, shown as T-02:05.
            int seconds = Mathf.FloorToInt(currentTime % 60.0f);
            if(seconds != previousSeconds)
            {
                int minutes = Mathf.FloorToInt((currentTime / 60));
                UpdateClockText(minutes, seconds);
                previousSeconds = seconds;
            }
            yield return null;
        }

        // StopAllCoroutines ends Clock after this step, along with any pending
        // WaitForMinimumPower, before GameOver starts.
        MessageDispatcher.SendMessage(Messages.ExtractionSuccessful, 0);
        StopAllCoroutines();
        StartCoroutine(GameOver("ExtractionSuccessful"));
        Debug.Log("EXTRACTION SUCCESSFUL");
    }

    void UpdateClockText(int minutes, int seconds)
    {
        // D2 pads each part to two digits. The mspace tag gives TextMeshPro fixed-width
        // characters.
        clockText.text = string.Format("<mspace=2.15em>T-{0}:{1}", minutes.ToString("D2"), seconds.ToString("D2"));
    }
    private void OnEnable()
    {
        // Listeners are added in OnEnable and removed in OnDisable, so a disabled manager gets no
        // messages.
        MessageDispatcher.AddListener(Messages.GunStateChanged, OnGunStateChanged);
        MessageDispatcher.AddListener(Messages.CrystalCollected, OnCrystalCollected);
        MessageDispatcher.AddListener(Messages.BulletHit, OnBulletHit);
        MessageDispatcher.AddListener(Messages.BulletMissed, OnBulletMissed);
        MessageDispatcher.AddListener(Messages.EnemyKilled, OnEnemyKilled);

        MessageDispatcher.AddListener(Messages.PlayerExploded, OnGameOver);
        MessageDispatcher.AddListener(Messages.ShipExploded, OnGameOver);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener(Messages.GunStateChanged, OnGunStateChanged);
        MessageDispatcher.RemoveListener(Messages.CrystalCollected, OnCrystalCollected);
        MessageDispatcher.RemoveListener(Messages.BulletHit, OnBulletHit);
        MessageDispatcher.RemoveListener(Messages.BulletMissed, OnBulletMissed);
        MessageDispatcher.RemoveListener(Messages.EnemyKilled, OnEnemyKilled);

        MessageDispatcher.RemoveListener(Messages.PlayerExploded, OnGameOver);
        MessageDispatcher.RemoveListener(Messages.ShipExploded, OnGameOver);
    }

    void OnGameOver(IMessage message)
    {
        // Stopping all coroutines cancels Clock, so a loss cannot later be followed by an
        // extraction.
        StopAllCoroutines();
        StartCoroutine(GameOver("GameOver"));
    }
    /// <summary>
    /// Sends OutOfPower true so guns disable. It sets gameOver to halt Update and deactivates the
    /// spawner. It then plays the given clip and, after any key or click, reloads the current scene
    /// by name.
    /// </summary>
    IEnumerator GameOver(string audioMessage)
    {
        MessageDispatcher.SendMessage(this, Messages.OutOfPower, true, 0);
        gameOver = true;
        enemySpawner.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.0f);
        AudioController.StopCategory("Computer", 0.25f);
        yield return new WaitForSeconds(1.0f);
        AudioController.Play(audioMessage);
        yield return new WaitForSeconds(2.0f);

         yield return new WaitUntil(()=> {return Input.anyKeyDown || Input.GetMouseButtonDown(0);});
         
        SceneManager.LoadScene(gameObject.scene.name);
    }

    void OnGunStateChanged(IMessage message)
    {
        bool isFiring = (bool)message.Data;
        // Each true adds one firing gun and each false removes one. The count stays right only if
        // every start is matched by a stop.
        numberOfGunsFiring = isFiring ? numberOfGunsFiring + 1 : numberOfGunsFiring - 1;
    }

    void OnCrystalCollected(IMessage message)
    {
        // Only Crystal senders count. CrystalType.None restores energy, clamped to the maximum;
        // any other type grants one upgrade crystal.
        Crystal crystal = message.Sender as Crystal;
        if (crystal)
        {
            if (crystal.CrystalType == CrystalType.None)
            {
                currentEnergy = Mathf.Clamp(currentEnergy + crystal.EnergyValue, 0.0f, initialEnergy);
            }
            else
            {
                UpgradeCrystals += 1;
            }
        }
    }

    void OnBulletHit(IMessage message)
    {
        combo += 1;
        comboUpdated = true;
    }

    void OnBulletMissed(IMessage message)
    {
        // A miss costs three combo points but never drops below 1. For example, 5 becomes 2 and 3
        // becomes 1.
        combo = Mathf.Max(combo - 3, 1);
        comboUpdated = true;
    }

    void OnEnemyKilled(IMessage message)
    {
        // Each kill adds the current combo, so a kill at combo 4 scores 4.
        score += combo;
        scoreUpdated = true;
    }

    int previousNumberOfGuns = 0;
    public EnemySpawner enemySpawner;
    float previousEnergyPercentage = 1.0f;

    void Update()
    {
        if(gameOver)
        {
            return;
        }
        if(numberOfGunsFiring > 0)
        {
            // HighEnergyUse plays only on the frame the count rises past four, and only if no
            // Computer clip is playing.
            if(numberOfGunsFiring > 4 && previousNumberOfGuns <= 4)
            {
                if(AudioController.GetPlayingAudioObjectsInCategory("Computer").Count == 0)
                {
                    AudioController.Play("HighEnergyUse");
                }
            }
            // With the defaults, three guns drain 2 + 5 × 3 = 17 energy per second, so a full 100
            // lasts about 5.9 seconds.
            currentEnergy -= (baseEnergyDrain + (energyUsagePerSecondPerGun * numberOfGunsFiring)) * Time.deltaTime;
        }
        else
        {
            // The default recharge is 1 per second plus upgrades. Recharging plays on the first
            // frame after the last gun stops.
            currentEnergy += (solarPowerStrength + additionalRechargeAmount) * Time.deltaTime;
            if(AudioController.GetPlayingAudioObjectsInCategory("Computer").Count == 0 && previousNumberOfGuns > 0)
            {
                AudioController.Play("Recharging");
            }
        }

        previousNumberOfGuns = numberOfGunsFiring;
        currentEnergy = Mathf.Clamp(currentEnergy, 0.0f, initialEnergy);

        // EnergyCritical plays only on the frame energy drops below 25%, and not once energy is at
        // zero.
        if(currentEnergy > 0.0f && CurrentEnergyPercentage < 0.25f && previousEnergyPercentage >= 0.25f)
        {
            if(AudioController.GetPlayingAudioObjectsInCategory("Computer").Count == 0)
            {
                AudioController.Play("EnergyCritical");

            }
        }
        previousEnergyPercentage = CurrentEnergyPercentage;

        // The Clamp above makes an exact 0 reachable.
        if (currentEnergy == 0.0f)
        {
            if(AudioController.GetPlayingAudioObjectsInCategory("Computer").Count == 0)
            {
                AudioController.Play("EnergyDepleted");
            }
            MessageDispatcher.SendMessage(this, Messages.OutOfPower, true, 0);
            StartCoroutine(WaitForMinimumPower());
        }
    }

    /// <summary>
    /// Sends OutOfPower false after five seconds. Guns at full health re-enable; damaged guns stay
    /// disabled because Gun.IsDisabled refuses false below full health.
    /// </summary>
    IEnumerator WaitForMinimumPower()
    {
        yield return new WaitForSeconds(5.0f);
        MessageDispatcher.SendMessage(this, Messages.OutOfPower, false, 0);
        if(AudioController.GetPlayingAudioObjectsInCategory("Computer").Count == 0)
        {
            AudioController.Play("SystemBackOnline");
        }
    }

}
