using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the scenes, turns typed commands into frames, input and clicks, and
/// tells in words what the screen would show.
/// </summary>
public class Host
{
    private static readonly string[] sceneNames = { "Main", "Benchmark03" };

    public Host()
    {
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Runs one command line and returns what the screen shows after it.
    /// </summary>
    public string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return Hud();
        }
        switch (words[0])
        {
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Wait(seconds);
                break;
            case "key":
                Input.PressKey();
                Engine.Frame();
                break;
            case "axis" when words.Length == 3:
                Input.SetAxisRaw("Horizontal", float.Parse(words[1], CultureInfo.InvariantCulture));
                Input.SetAxisRaw("Vertical", float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "click" when words.Length == 2:
                if (!Click(words[1]))
                {
                    return "Nothing to click named " + words[1];
                }
                break;
            case "hover":
                if (!Hover(words.Length > 1 ? words[1] : null))
                {
                    return "No upgrade button named " + words[1];
                }
                break;
            case "load" when words.Length >= 2:
                if (!sceneNames.Contains(words[1]))
                {
                    return "No scene named " + words[1];
                }
                Scenes.SpawnType = words.Length > 2 ? int.Parse(words[2]) : 0;
                Scenes.NumberOfNPC = words.Length > 3 ? int.Parse(words[3]) : 12;
                SceneManager.LoadScene(words[1]);
                break;
            case "show":
                return Show();
            default:
                return "Unknown command: " + line + " (wait S, key, axis H V, click NAME, hover [NAME], load SCENE [SpawnType NumberOfNPC], show)";
        }
        return Hud();
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    /// <summary>
    /// A PlayerTarget or Crystal gets the pointer down, a Button the click, and the mouse button
    /// is down for the frame that follows.
    /// </summary>
    private static bool Click(string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            return false;
        }
        Input.PressMouseButton(0);
        target.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
        target.GetComponent<Button>()?.OnPointerClick(new PointerEventData());
        Engine.Frame();
        return true;
    }

    private static bool Hover(string name)
    {
        ShipUIPanel panel = UnityEngine.Object.FindObjectOfType<ShipUIPanel>();
        int index = panel ? Array.FindIndex(panel.buttons, b => b.name == name) : -1;
        if (name != null && index < 0)
        {
            return false;
        }
        if (name == null)
        {
            panel?.OnButtonExit(0);
        }
        else
        {
            panel.OnButtonEnter(index);
        }
        return true;
    }

    private static string Show()
    {
        var text = new StringBuilder();
        foreach (GameObject go in Engine.Objects.Where(go => go.transform.parent == null && go.activeSelf))
        {
            string label = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
            text.AppendLine($"{go.name} {go.transform.position}{(label == null ? string.Empty : " \"" + label + "\"")}");
        }
        return text.ToString().TrimEnd();
    }

    /// <summary>
    /// The HUD in words: clock, energy, power, score, combo, upgrade crystals, each gun, and the
    /// panels that are shown.
    /// </summary>
    public static string Hud()
    {
        if (GameManager.Instance == null)
        {
            return string.Empty;
        }
        if (Find("MainCanvas") == null)
        {
            return "[title] press a key to start";
        }
        var hud = new StringBuilder();
        hud.AppendLine($"{Regex.Replace(Label("Clock"), "<[^>]*>", string.Empty)} | energy {Find("EnergyMeter").GetComponent<Image>().fillAmount * 100f:0}%"
            + $" | {(Find("NoPower") ? "NO POWER" : "power on")} | score {Label("Score")} | combo {Label("Combo")} | upgrade crystals {Label("UpgradeCount")}");
        var guns = new List<string>();
        foreach (Gun gun in Engine.Objects.Select(go => go.GetComponent<Gun>()).Where(g => g != null))
        {
            GunRepairUI repair = gun.GetComponentInChildren<GunRepairUI>();
            string state = !gun.gameObject.activeSelf ? "destroyed"
                : gun.GetComponentInChildren<ParticleSystem>().isPlaying ? "damaged" + (repair ? $", repair {repair.meter.fillAmount * 100f:0}%" : string.Empty)
                : gun.IsDisabled ? "no power" : gun.IsFiring ? "firing" : "off";
            guns.Add($"{gun.name} {state}");
        }
        hud.AppendLine(string.Join(" | ", guns));
        foreach (PlayerTargetUIPanel panel in Engine.Objects.Select(go => go.GetComponent<PlayerTargetUIPanel>()).Where(p => p != null && p.gameObject.activeInHierarchy))
        {
            var rect = panel.GetComponent<RectTransform>();
            if (DOTween.IsTweening(rect))
            {
                hud.AppendLine(panel.name + " sliding");
            }
            else if (rect.anchoredPosition.y == panel.DisplayHeight)
            {
                GameObject selected = EventSystem.current.currentSelectedGameObject;
                hud.AppendLine(panel is ShipUIPanel ship
                    ? $"{panel.name}: {ship.upgradeCountTextMesh.text} {ship.upgradeDescriptionTextMesh.text}"
                    : $"{panel.name}: {(selected ? selected.name : "no power button")} selected");
            }
        }
        return hud.ToString().TrimEnd();
    }

    private static string Label(string name) => Find(name).GetComponent<TMP_Text>().text;
}
