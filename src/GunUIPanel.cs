/*
 * Shows the gun's power-output buttons when the base panel reveals it for a Gun, highlighting the
 * current setting, and writes button clicks back to that gun.
 */
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;

public class GunUIPanel : PlayerTargetUIPanel
{
    [SerializeField] private Button[] powerButtons;

    private Gun currentGun;

    public override string DisplayMessage
    {
        get
        {
            return Messages.DisplayGunUI;
        }
    }

    protected override void OnWillDisplay(PlayerTarget playerTarget)
    {
        Gun gun = playerTarget as Gun;
        if(gun != null)
        {
            currentGun = gun;
            // Assumes PowerOutput is a valid index into powerButtons.
            powerButtons[currentGun.PowerOutput].Select();
        }
    }

    public void OnPowerOutputButtonClicked(int powerOutput)
    {
        if(currentGun != null)
        {
            currentGun.PowerOutput = powerOutput;
        }
    }
}
