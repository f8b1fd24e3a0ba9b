/*
 * Runs the game as a console driver. It starts the title scene, then reads one command per input
 * line, advances the engine by a frame or a number of seconds, and prints what happened. Debug
 * output is captured into a buffer. After every command, Echo prints that buffer, then a state
 * line and the inventory, tooltip, prompt and panel lines, each only when it differs from what was
 * printed last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Starts on the title screen and reads commands from standard input until it ends:
    /// hold KEY SECONDS, press KEY, click, wait SECONDS, click NAME, hover NAME, drag NAME ONTO, quit.
    /// After each command it prints the Debug lines and what changed of status, HP, level, coins, stage.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Debug lines collected since the last Echo; Echo prints them indented and then empties
        /// the list.
        /// </summary>
        static readonly List<string> lines = new List<string>();
        /// <summary>
        /// Starts empty, and every state line begins with "[", so the first Echo always prints the
        /// state.
        /// </summary>
        static string lastState = "";

        public static void Main(string[] args)
        {
            // The first argument, when given, is the save folder; otherwise a subfolder of the
            // local application data folder is used.
            string saves = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "misha");
            Debug.Quiet = true;
            // The hook is attached before Scenes.Start, so the title screen's startup messages
            // land in the buffer and the first Echo prints them.
            Debug.Logged += lines.Add;
            Scenes.Start(saves);
            Console.WriteLine("Save folder: " + saves);
            Echo();
            string line;
            // Ends at end of input (ReadLine returns null) or when Run returns false for "quit".
            while ((line = Console.ReadLine()) != null)
            {
                // Empty entries are dropped, so repeated spaces between words are harmless and a
                // blank line is skipped without an echo.
                string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    if (!Run(w)) break;
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("  ? " + e.Message);
                }
                // Runs after failed commands too, so log lines and state changes caused before the
                // error still show.
                Echo();
            }
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same on every machine locale.
        /// </summary>
        static float Seconds(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static bool Run(string[] w)
        {
            switch (w[0])
            {
                // The only case that stops the loop.
                case "quit": return false;
                case "wait": Engine.Step(Seconds(w[1])); break;
                case "press": Input.Press(w[1]); Engine.Frame(); break;
                // Holds the key for the given seconds, releases it, then runs one more frame so
                // the release is processed before Echo.
                case "hold":
                    Input.Hold(w[1]);
                    Engine.Step(Seconds(w[2]));
                    Input.Release(w[1]);
                    Engine.Frame();
                    break;
                case "click":
                    // A bare "click" goes to Input; a name is joined back from the remaining
                    // words, so names with spaces such as "Inventory Panel" work.
                    if (w.Length == 1) Input.Click();
                    else Host.Click(string.Join(" ", w, 1, w.Length - 1));
                    Engine.Frame();
                    break;
                case "hover": Host.Hover(string.Join(" ", w, 1, w.Length - 1)); Engine.Frame(); break;
                // The last word is the drop target and every word before it is the item. For
                // example, "drag Item#2 Slot(Clone)#5" drags "Item#2" onto "Slot(Clone)#5", so the
                // target name cannot contain spaces.
                case "drag": Host.Drag(string.Join(" ", w, 1, w.Length - 2), w[w.Length - 1]); Engine.Frame(); break;
                default: Console.WriteLine("  ? unknown command " + w[0]); break;
            }
            return true;
        }

        static void Echo()
        {
            foreach (var l in lines) Console.WriteLine("  " + l);
            lines.Clear();
            string state = "[" + SceneManager.GetActiveScene().name + "]";
            if (UIManager.uiMan != null && UIManager.uiMan.statusText.activeSelf) state += " status \"" + UIManager.uiMan.statusValue.text + "\"";
            var talk = dialogueManager.dman;
            if (talk != null && talk.dialogueBox.activeSelf) state += " says \"" + (talk.namePlate.activeSelf ? talk.name.text + ": " : "") + talk.dText.text + "\"";
            // Stage, HP, level, XP, coins and position are added only once a player controller
            // exists, which happens in the main scene.
            if (playerController.pCon != null)
            {
                var p = playerController.pCon.transform.position;
                state += string.Format(CultureInfo.InvariantCulture, " | stage {0} | HP {1}/{2} | Lv {3} XP {4} | coins {5} | at ({6:0.0}, {7:0.0})",
                    levelManager.levelMan.currentStage, playerHealthController.hp.playerCurrentHealth, playerHealthController.hp.playerMaxHealth,
                    playerStats.pStats.currentLevel, playerStats.pStats.currentXPAmount, playerInfo.pi.player.coins, p.x, p.y);
            }
            if (state != lastState) Console.WriteLine("  " + state);
            lastState = state;
            EchoItems();
        }

        /// <summary>
        /// One entry per element of EchoItems' array, in the same order: inventory, tooltip,
        /// prompt, panel.
        /// </summary>
        static string[] lastItems = { "", "", "", "" };

        /// <summary>The inventory (slot:title xamount, E when equipped), the tooltip, the item prompt and the panel (open / closed), each when it changes.</summary>
        static void EchoItems()
        {
            string items = "";
            // The null check sits in the loop condition, so no inventory gives an empty string.
            for (int i = 0; Inventory.inv != null && i < Inventory.inv.items.Count; i++)
            {
                var data = Inventory.inv.slots[i].GetComponentInChildren<ItemData>();
                // A slot counts only if its item ID is not -1 and it holds ItemData. The amount
                // label reading "E" marks the item as equipped.
                if (Inventory.inv.items[i].ID != -1 && data != null)
                    items += " " + i + ":" + data.item.Title + " x" + data.amount + (data.GetComponentInChildren<UnityEngine.UI.Text>().text == "E" ? " E" : "") + ";";
            }
            string[] now =
            {
                items == "" ? "" : "inventory" + items,
                ToolTip.tool == null ? "" : "tooltip \"" + ToolTip.tool.toolText.text.Replace("\n", " ") + "\"",
                Prompt.pr == null ? "" : "prompt \"" + Prompt.pr.textString.text.Replace("\n", " ").Trim() + "\" [" + Prompt.pr.yesField.text + " / " + Prompt.pr.noField.text + "]",
                Inventory.inv == null ? "" : "inventory panel " + (Inventory.inv.GetComponent<Animator>().CurrentState == "inventoryOpen" ? "open" : "closed")
            };
            for (int k = 0; k < now.Length; k++)
                if (now[k] != lastItems[k] && now[k] != "") Console.WriteLine("  " + now[k]);
            lastItems = now;
        }
    }
}
