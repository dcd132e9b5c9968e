// The example start: plays the engine's part for the main menu. It builds the menu scene, calls
// Awake and Start, then reads one line a frame, presses the button that it names and calls Update.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class MenuScene
{
    // The scripts' own fields, not the gameObject that every component has.
    const BindingFlags Declared = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

    public GameObject menu = new GameObject("Menu");
    public MyMenuManager manager;
    public RateDialog rate;
    public InputField nickname = new GameObject("Nickname").AddComponent<InputField>();

    public MenuScene()
    {
        // The device's culture, in which money shows as "$1,000".
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        new GameObject("Main Camera").AddComponent<Camera>().gameObject.AddComponent<AudioSource>();
        manager = menu.AddComponent<MyMenuManager>();
        rate = menu.AddComponent<RateDialog>();
        Fill(manager);
        Fill(rate);
        foreach (GameObject map in manager.mapPanel.maps)
        {
            map.AddComponent<Button>();
        }
        manager.carHolder.cars = new[]
        {
            Car("Hatchback", 0, 9, 10, 12, 3),
            Car("Coupe", 5000, 14, 12, 15, 3),
            Car("Roadster", 10000, 18, 16, 18, 4),
            Car("Muscle", 20000, 24, 18, 20, 4),
            Car("Rally", 35000, 28, 24, 24, 5),
            Car("Supercar", 50000, 34, 30, 28, 5)
        };
        rate.packageName = "com.example.racingmenu";
        rate.developerName = "ExampleStudio";
        menu.SendMessage("Awake");
        menu.SendMessage("Start");
    }

    // Each maximum is its minimum plus a whole number of 5-steps.
    static MyMenuManager.MyCar Car(string name, int price, int power, int nitro, int brake, int steps)
    {
        return new MyMenuManager.MyCar(name, power, nitro, brake)
        {
            prefab = (GameObject)Make(typeof(GameObject), name + "Prefab"),
            price = price,
            minPower = power,
            maxPower = power + 5 * steps,
            minnitro = nitro,
            maxnitro = nitro + 5 * steps,
            minbrake = brake,
            maxbrake = brake + 5 * steps
        };
    }

    // Fills the public fields as the scene's inspector does: an object for each GameObject, UI part
    // and panel group; two money texts, and four of each map's parts.
    static void Fill(object target)
    {
        foreach (FieldInfo field in target.GetType().GetFields(Declared))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            if (type != typeof(GameObject) && !type.IsSubclassOf(typeof(Component)))
            {
                if (field.FieldType.IsNested)
                {
                    object group = Activator.CreateInstance(field.FieldType);
                    Fill(group);
                    field.SetValue(target, group);
                }
            }
            else if (field.FieldType.IsArray)
            {
                Array array = Array.CreateInstance(type, type == typeof(Text) ? 2 : 4);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Make(type, field.Name + i), i);
                }
                field.SetValue(target, array);
            }
            else
            {
                field.SetValue(target, Make(type, field.Name));
            }
        }
    }

    static object Make(Type type, string name)
    {
        GameObject made = new GameObject(name);
        // Panels and car models start hidden, as the scene has them.
        made.SetActive(!name.EndsWith("Prefab") && !name.EndsWith("Panel"));
        return type == typeof(GameObject) ? made : made.AddComponent(type);
    }

    // One frame: "Method [argument]" presses the button that calls it, "LockInput name" types the
    // name into the nickname field and presses its OK, "Escape" holds that key.
    public void Press(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        object argument = words.Length == 1 ? null : int.TryParse(words[1], out int number) ? number : bool.TryParse(words[1], out bool flag) ? flag : words[1];
        if (words[0] == "Escape")
        {
            Input.SetKey(KeyCode.Escape, true);
        }
        else if (words[0] == "LockInput")
        {
            nickname.text = words.Length == 1 ? "" : words[1];
            menu.SendMessage("LockInput", nickname);
        }
        else if (words[0] != "")
        {
            // A toggle flips itself before it calls its method with the new value.
            MyMenuManager.SettingsPanel settings = manager.settingsPanel;
            Toggle toggle = words[0] == "Sound" ? settings.soundToggle : words[0] == "Music" ? settings.musicToggle : words[0] == "AutoGas" ? settings.autoGas : null;
            if (toggle != null && argument is bool on)
            {
                toggle.isOn = on;
            }
            menu.SendMessage(words[0], argument);
        }
        menu.SendMessage("Update");
        Input.SetKey(KeyCode.Escape, false);
    }

    // What the screen shows: each open panel group with its parts, the other objects, the car shown,
    // and the sound, quality and steering settings in force.
    public string Show()
    {
        List<string> lines = new List<string>();
        foreach (FieldInfo field in typeof(MyMenuManager).GetFields(Declared))
        {
            object value = field.GetValue(manager);
            FieldInfo[] parts = value.GetType().GetFields();
            if (Describe(value) != null)
            {
                lines.Add(field.Name + " " + Describe(value));
            }
            else if (!(parts[0].GetValue(value) is GameObject panel) || panel.activeSelf)
            {
                lines.Add(field.Name + ": " + string.Join(", ", parts.Select(part => part.Name + " " + Describe(part.GetValue(value)))));
            }
        }
        lines.Add("RatePanel " + Describe(rate.RatePanel));
        lines.Add("volume " + AudioListener.volume + ", music muted " + Camera.main.GetComponent<AudioSource>().mute
            + ", quality level " + QualitySettings.GetQualityLevel() + ", tilt steering " + RCC_Settings.Instance.useAccelerometerForSteering);
        return string.Join(Environment.NewLine, lines);
    }

    static string Describe(object value)
    {
        switch (value)
        {
            case Text text:
                return "\"" + text.text + "\"";
            case Toggle toggle:
                return toggle.isOn ? "on" : "off";
            case Slider slider:
                return slider.value.ToString();
            case Button button:
                return button.interactable ? "enabled" : "disabled";
            case GameObject shown:
                return shown.GetComponent<Button>() != null ? Describe(shown.GetComponent<Button>()) : shown.activeSelf ? "shown" : "hidden";
            case MyMenuManager.MyCar car:
                return car.prefab.activeSelf ? car.name : null;
            case Array array:
                return string.Join(" ", array.Cast<object>().Select(Describe).Where(part => part != null));
            default:
                return null;
        }
    }

    static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        MenuScene scene = new MenuScene();
        Console.WriteLine(scene.Show());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                scene.Press(line);
            }
            catch (Exception error)
            {
                // The engine reports a script's exception and goes on with the next frame.
                Console.WriteLine("[error] " + (error.InnerException ?? error).Message);
            }
            Console.WriteLine(scene.Show());
        }
    }
}
