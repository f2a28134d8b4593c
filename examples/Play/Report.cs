/*
 * Prints a text picture of the game's screens and state to the console, read from live objects and
 * drawing nothing. Overview prints the open panels (from OpenPanels), the saved player, the audio
 * and build settings and, only while a round is playing, the time left, the obstacles, the
 * dinosaur ranking and the patrolling units. Panel prints one component's UI fields. It passes the
 * component to Members, which reads every declared field by reflection and hands each value or
 * list element to Member. Member prints one line per value, or goes back into Members for an item
 * script of the game's own assembly. A single seen set runs through that recursion so that each
 * item is listed only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>What the screens show, read from the objects (nothing is drawn).</summary>
    static class Report
    {
        /// <summary>The open panels, the saved player and, in a round, the time and the ranking.</summary>
        public static void Overview()
        {
            // OpenPanels is lazy, and string.Join runs it exactly once here.
            Console.WriteLine("panels: " + string.Join(", ", OpenPanels()));
            // These are the saved profile values from PlayerData, not the live dinosaur of a
            // round.
            var p = PlayerData.Instance.playerData.playerInfo;
            Console.WriteLine($"player: {p.nickName} | coins {p.coin} | best {p.highScore} | multiplier x{p.scoreScale}" +
                $" | dinosaur {p.dinasourId} {DinosaurName(p.dinasourId)} | unlocked {string.Join(",", p.unLockDinasours)} | plays {p.play}");
            var audio = AudioManager.Instance;
            var build = BuildSetting.Instance;
            Console.WriteLine($"audio: music {audio.MusicVolume:0.##} | sound {audio.SoundVolume:0.##}");
            Console.WriteLine($"app: init coin {LorbetraSdkUtil.GetInstance().addInitCoinCount} | coin gift limit {build.coinGiftDailyLimit} | try limit {build.tryDinosaurDailyLimit}");
            var music = audio.GetComponent<AudioSource>();
            // isReady is not public, so it is read by reflection; the cast needs the field to hold
            // a bool.
            var adsReady = (bool)typeof(AdManager).GetField("isReady", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdManager.Instance);
            // The clip's name is read only while the source is playing.
            Console.WriteLine($"music: {(music.isPlaying ? music.clip.name : "none")} | ads {(adsReady ? "ready" : "not ready")}");

            var game = GameMgr.Instance;
            // The lines above print in every state; the round details need the Playing state and
            // at least one dinosaur.
            if (game.gameState != GameState.Playing || game.dinosourList == null || game.dinosourList.Count == 0)
            {
                return;
            }
            // The player is the first dinosaur that is not an NPC. When every dinosaur is an NPC
            // this is null, and string.Format prints the range as empty.
            var player = game.dinosourList.FirstOrDefault(d => d != null && !d.isNpc);
            // InvariantCulture keeps a dot as the decimal mark on any machine. For example, 12.345
            // s left prints "12.3" and a radius of 4.0 prints "4".
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "round: {0:0.0} s left | your coin range {1:0.#}",
                Convert.ToDouble(game.leftGamePlayTime), player?.checkCoinRadius));
            // This needs an object named Arena. Inactive children are included so that
            // knocked-down obstacles still count in the total, and prop boxes are left out.
            var obstacles = GameObject.Find("Arena").GetComponentsInChildren<PlanetObjBase>(true).Where(o => !(o is PropItemBox)).ToList();
            Console.WriteLine($"obstacles: {obstacles.Count(o => o.gameObject.activeSelf)} of {obstacles.Count} standing");
            // Rows go in descending score order; the number in front of each row comes from
            // GetCurRank, not from this order.
            foreach (var d in game.dinosourList.Where(d => d != null).OrderByDescending(d => d.ScoreCount))
            {
                // Only the ground-plane x and z are shown, rounded to whole units; height is
                // dropped.
                var at = $" | at {Mathf.RoundToInt(d.transform.position.x)},{Mathf.RoundToInt(d.transform.position.z)}";
                // NPC rows get only the position; the player's row adds coins, "(you)" and the
                // destroyed count.
                var you = d.isNpc ? at : $" | coins {d.CoinCount}{at} (you) | destroyed {d.DestroyCount}";
                Console.WriteLine($"  {game.GetCurRank(d)}. {d.infoData?.nickName} ({DinosaurName(d.dinasourId)}) | score {d.ScoreCount}" +
                    $" | level {d.DinasourLevel} | prop {d.dinosaurProp.curPropType}{you} | scale {d.dinosaurMove.bodyScale:0.##}");
            }
            // The tanks and helicopters out on patrol.
            foreach (var m in Object.FindObjectsOfType<MoveObject>().OrderBy(m => m.name))
            {
                Console.WriteLine($"  {m.name} at {Mathf.RoundToInt(m.transform.position.x)},{Mathf.RoundToInt(m.transform.position.z)}");
            }
        }

        /// <summary>
        /// The id maps to a name key through SelfAnimalData, and LanguageData turns that key into
        /// text in the current language.
        /// </summary>
        static string DinosaurName(int id)
        {
            return LanguageData.Instance.GetText(SelfAnimalData.Instance.GetName(id));
        }

        /// <summary>Active panels, layer by layer from the bottom, each layer in drawing order.</summary>
        static IEnumerable<string> OpenPanels()
        {
            // The canvas is expected to hold layers as direct children, with panels as the layers'
            // direct children.
            var canvas = GameObject.Find("UICanvas").transform;
            // Each panel is listed only once across both passes.
            var seen = new HashSet<BasePanel>();
            for (int i = 0; i < canvas.childCount; i++)
            {
                var layer = canvas.GetChild(i);
                for (int j = 0; j < layer.childCount; j++)
                {
                    var panel = layer.GetChild(j).GetComponent<BasePanel>();
                    // Only panels active in the hierarchy are listed here; seen.Add returns false
                    // for a panel already listed.
                    if (panel != null && panel.gameObject.activeInHierarchy && seen.Add(panel))
                    {
                        yield return panel.GetType().Name;
                    }
                }
            }
            // This second pass catches active panels outside the layer layout, such as ones nested
            // deeper. They come in Unity's search order, not drawing order, and Where(seen.Add)
            // both filters them and records them.
            foreach (var panel in Object.FindObjectsOfType<BasePanel>().Where(seen.Add))
            {
                yield return panel.GetType().Name;
            }
        }

        /// <summary>Each UI member of the panel (or other component) and of the items it holds.</summary>
        public static void Panel(Component panel)
        {
            Console.WriteLine(panel.GetType().Name + ":");
            // The panel starts in seen, so a field that points back at the panel is not walked
            // again.
            Members(panel, panel.transform, "  ", new HashSet<Component> { panel });
        }

        static void Members(Component owner, Transform root, string prefix, HashSet<Component> seen)
        {
            // Types are inserted at the front, so base classes come first and inherited fields
            // print before the subclass's own.
            var chain = new List<Type>();
            for (var t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            // DeclaredOnly together with the walk over each type returns every field exactly once,
            // including private fields of base classes, which GetFields on the concrete type would
            // leave out.
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            // Backing fields of auto-properties have '<' in their names and are skipped.
            foreach (var field in chain.SelectMany(t => t.GetFields(flags)).Where(f => !f.Name.Contains('<')))
            {
                var value = field.GetValue(owner);
                // Arrays and lists give one line per element; a field "rows" holding two items
                // prints as "rows[0]" and "rows[1]".
                if (value is IList list && !(value is string))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        Member($"{prefix}{field.Name}[{i}]", list[i], root, seen);
                    }
                }
                else
                {
                    Member(prefix + field.Name, value, root, seen);
                }
            }
        }

        /// <summary>
        /// One line for a member that lives in the panel: "off" when hidden, else its text, sprite,
        /// slider value, fill, or "on" (with its angle when turned, as a wheel, or "not interactable"
        /// for a greyed-out button); a game script item (a row, a card) lists its own members.
        /// </summary>
        static void Member(string name, object value, Transform root, HashSet<Component> seen)
        {
            // Only Unity objects inside the panel's hierarchy print (IsChildOf is also true for
            // root itself). Null values, plain data and references to objects elsewhere print
            // nothing.
            var component = value as Component;
            var go = value as GameObject ?? (component != null ? component.gameObject : null);
            if (go == null || !go.transform.IsChildOf(root))
            {
                return;
            }
            // A hidden object prints "off" whatever its type, and its own members are not listed.
            if (!go.activeInHierarchy)
            {
                Console.WriteLine(name + ": off");
                return;
            }
            // The first matching case wins. A component of any type not named here, except a
            // game-assembly script, prints nothing.
            switch (value)
            {
                case Text text:
                    Console.WriteLine($"{name}: \"{text.text}\"");
                    break;
                case TextMeshProUGUI tmp:
                    Console.WriteLine($"{name}: \"{tmp.text}\"");
                    break;
                case InputField input:
                    Console.WriteLine($"{name}: \"{input.text}\"");
                    break;
                case Slider slider:
                    Console.WriteLine($"{name}: value {slider.value:0.##}");
                    break;
                case Image image:
                    // Fill is shown only below 1; a half-filled bar prints " fill 0.5".
                    var fill = image.fillAmount < 1 ? $" fill {image.fillAmount:0.##}" : "";
                    Console.WriteLine($"{name}: sprite {(image.sprite != null ? image.sprite.name : "none")}{fill}");
                    break;
                case ParticleSystem ps:
                    // An active particle system that is not playing still prints "on".
                    Console.WriteLine($"{name}: {(ps.isPlaying ? "playing" : "on")}");
                    break;
                case GameObject _:
                case Transform _:
                    // Only the z angle is used, and turns under 0.01 degrees print as plain "on";
                    // a wheel at 45 degrees prints "on, angle 45".
                    var angle = go.transform.localEulerAngles.z;
                    Console.WriteLine(name + (Mathf.Abs(angle) > 0.01f ? $": on, angle {angle:0.#}" : ": on"));
                    break;
                case Button button:
                    Console.WriteLine(name + (button.interactable ? ": on" : ": on, not interactable"));
                    break;
                case RawImage _:
                    Console.WriteLine(name + ": on");
                    break;
                // Only scripts from the assembly of GameMgr are walked into. Because seen.Add
                // fails the second time, two items that point at each other are not walked
                // endlessly.
                case MonoBehaviour item when item.GetType().Assembly == typeof(GameMgr).Assembly:
                    if (seen.Add(item))
                    {
                        // The root stays the panel, so the nested item's fields are also limited
                        // to the panel, and its names read like "rows[0].label".
                        Members(item, root, name + ".", seen);
                    }
                    break;
            }
        }
    }
}
