/*
 * A selectable turret the player switches on and off. Its firing state drives the turret animator
 * and a lit wire material, and it broadcasts GunStateChanged, which GameManager counts for energy
 * drain. OutOfPower messages disable or re-enable the gun, and TurretFireUpgraded sets the
 * animator's FireMultiplier. Each Explode costs one of two health. At one health the gun is
 * disabled and shows a repair meter, which fills while it stays selected after an interaction. At
 * zero the turret object is deactivated.
 */
using System.Collections;
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Gun : PlayerTarget, IExplodable
{
    [SerializeField] private GameObject targetIndicator;
    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private Transform bulletSpawnPoint;
    [SerializeField] private Material wireMaterial;
    [SerializeField] private Animator turretAnimator;
    [SerializeField] private ParticleSystem damagedParticles;
    [SerializeField] GunRepairUI repairUI;


    Coroutine repairCoroutine;

    [SerializeField] private float baseFireRate = 1.0f;

    private int powerOutput = 0;
    private bool isFiring = false;
    private bool isDisabled = false;
    private float currentRepairState = 0.0f;
    private int health = 2;

    [SerializeField] private float baseRepairSpeed = 0.2f;

    public bool IsFiring
    {
        get => isFiring;
        set
        {
            // Every assignment plays a sound and broadcasts, even when the value does not change,
            // so each set moves GameManager's count by one.
            isFiring = value;
            if(isFiring)
            {
                AudioController.Play("gun_activate");
            }
            else
            {
                AudioController.Play("gun_deactivate");
            }
            turretAnimator.SetBool("IsFiring", isFiring);
            wireMaterial.SetInt("_IsLit", isFiring ? 1 : 0);

            MessageDispatcher.SendMessage(this, Messages.GunStateChanged, isFiring, 0.0f);
        }
    }

    public bool IsDisabled
    {
        get => isDisabled;
        set
        {
            // A repeated value is ignored. Re-enabling is refused below health 2, so a damaged
            // turret stays off until Repair restores it.
            if (value == isDisabled)
            {
                return;
            }

            if (value == false && health < 2)
            {
                return;
            }
            isDisabled = value;
            // Firing is stopped through IsFiring so the GunStateChanged count stays balanced.
            if (isDisabled && IsFiring)
            {
                IsFiring = false;
            }
        }
    }

    public int PowerOutput { get => powerOutput; set => powerOutput = value; }

    void Awake()
    {
        wireMaterial.SetInt("_IsLit", 0);
    }

    private void OnEnable()
    {
        MessageDispatcher.AddListener(Messages.OutOfPower, OnOutOfPower);
        MessageDispatcher.AddListener(Messages.TurretFireUpgraded, OnTurretFireUpgraded);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener(Messages.OutOfPower, OnOutOfPower);
        MessageDispatcher.RemoveListener(Messages.TurretFireUpgraded, OnTurretFireUpgraded);

    }

    void OnOutOfPower(IMessage message)
    {
        // GameManager sends true at zero energy or game over, and false after its recovery wait.
        IsDisabled = (bool)message.Data;
    }

    void OnTurretFireUpgraded(IMessage message)
    {
        turretAnimator.SetFloat("FireMultiplier", (float)message.Data);
    }

    protected override void OnSelect()
    {
        base.OnSelect();
        targetIndicator.SetActive(true);
        MessageDispatcher.SendMessage(this, Messages.DisplayGunUI, true, 0.0f);
    }

    protected override void OnDeselect()
    {
        base.OnDeselect();
        targetIndicator.SetActive(false);
        MessageDispatcher.SendMessage(this, Messages.DisplayGunUI, false, 0.0f);
        // Deselecting cancels a repair in progress. currentRepairState is kept, so a later repair
        // resumes from the same fill.
        if (repairCoroutine != null)
        {
            StopCoroutine(repairCoroutine);
            repairCoroutine = null;
        }
    }

    protected override void OnInteract()
    {
        base.OnInteract();
        // Interacting toggles firing when the gun is enabled. When it is disabled at one health, a
        // repair starts unless one is already running. A gun disabled only by low power ignores
        // interaction.
        if(isDisabled == false)
        {
            IsFiring = !IsFiring;
        }
        else if(health == 1 && repairCoroutine == null)
        {
            repairCoroutine = StartCoroutine(Repair());
        }
    }

    IEnumerator Repair()
    {
        // With baseRepairSpeed 0.2 the meter fills in about 5 seconds. When it is full, health
        // returns to 2, the gun re-enables and starts firing.
        while(currentRepairState < 1.0f)
        {
            yield return null;
            currentRepairState += (baseRepairSpeed * Time.deltaTime);
            repairUI.meter.fillAmount = currentRepairState;
        }
        health = 2;
        damagedParticles.Stop();
        repairUI.gameObject.SetActive(false);
        IsDisabled = false;
        if(IsDisabled == false)
        {
            IsFiring = true;
        }
        repairCoroutine = null;
    }

    public void Fire()
    {
        AudioController.Play("shoot");
        ObjectPoolController.Instantiate(bulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
    }

    bool canTakeDamage = true;

    public void Explode()
    {
        // canTakeDamage ignores further hits until DisableDamage clears the block five frames
        // later, so explosions landing together cost one health.
        if(canTakeDamage == false)
        {
            return;
        }
        canTakeDamage = false;
        health -= 1;
        damagedParticles.Play();
        // Disabling through IsDisabled stops a firing gun first, so GameManager's count drops
        // before the object may be deactivated below.
        IsDisabled = true;
        if(health == 1)
        {
            if(AudioController.GetPlayingAudioObjectsInCategory("Computer").Count == 0)
            {
                AudioController.Play("TurretDamaged");
            }
            currentRepairState = 0.0f;
            repairUI.meter.fillAmount = currentRepairState;
            repairUI.gameObject.SetActive(true);
            StartCoroutine(DisableDamage());
        }
        else if(health == 0)
        {
            if(AudioController.GetPlayingAudioObjectsInCategory("Computer").Count == 0)
            {
                AudioController.Play("TurretDestroyed");
            }
            if(repairCoroutine != null)
            {
                StopCoroutine(repairCoroutine);
                repairCoroutine = null;
            }
            repairUI.gameObject.SetActive(false);
            // At zero health DisableDamage is not started, so canTakeDamage stays false.
            // Deactivating the object also runs OnDisable, which removes its listeners.
            gameObject.SetActive(false);
            damagedParticles.gameObject.SetActive(false);
            GetComponent<Collider>().enabled = false;
        }
    }

    public IEnumerator DisableDamage()
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;

        canTakeDamage = true;
    }
}
