/*
 * Ship upgrade panel that shows the upgrade count, hover descriptions and upgrade buttons, slides
 * between fixed heights, and closes itself when no upgrades remain.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;

public class ShipUIPanel : PlayerTargetUIPanel
{
    public string[] descriptions;
    public TextMeshProUGUI upgradeCountTextMesh;
    public TextMeshProUGUI upgradeDescriptionTextMesh;
    public Button[] buttons;
   
    public override string DisplayMessage
    {
        get
        {
            return Messages.DisplayShipUI;
        }
    }

    public override float ResetHeight
    {
        get
        {
            return -278f;
        }
    }

    public override float DisplayHeight
    {
        get
        {
            return -36f;
        }
    }

    /// <summary>
    /// While the buttons are disabled the base panel refuses to open, even if a show message
    /// arrives.
    /// </summary>
    public override bool AllowDisplay
    {
        get
        {
            return buttons[0].interactable;    //UI buttons interactable is a true/false whether buttons can be clicked. We can just check one.
        }
    }

    public void OnButtonEnter(int button)
    {
        // Button indices must also be valid indices into descriptions.
        upgradeDescriptionTextMesh.text = descriptions[button];
    }

    public void OnButtonExit( int button)
    {
        upgradeDescriptionTextMesh.text = string.Empty;
    }

    public void UpdateUpgradeCount(int count)
    {
        if(count <= 0)
        {
            upgradeCountTextMesh.text = "No upgrades available";
            ChangeStateOfButtons(false);
            // Sends the panel's own hide message with no delay; the sender isn't a PlayerTarget,
            // which is fine because hiding skips OnWillDisplay.
            MessageDispatcher.SendMessage(this, Messages.DisplayShipUI, false, 0f);
        }
        else if(count == 1)
        {
            upgradeCountTextMesh.text = "1 upgrade available";
            ChangeStateOfButtons(true);
        }
        else
        {
            // E.g. count 3 gives "3 upgrades available"; 1 is handled separately for the singular
            // wording.
            upgradeCountTextMesh.text = count + " upgrades available";
            ChangeStateOfButtons(true);
        }        
    }

    public void ChangeStateOfButtons(bool interactable)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = interactable;
        }
    }
}
