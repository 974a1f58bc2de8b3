// The host's part of the scene: builds in code the objects that the Unity scene would hold.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using cn.sharesdk.unity3d;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace MagicCube.Example
{
    public static class Scene
    {
        /// <summary>The sign objects of the menu's badges (CanCacha, CanGift, CanLuckWheel).</summary>
        public static readonly List<GameObject> Badges = new List<GameObject>();

        /// <summary>
        /// One GameObject per PersistentSingleton type, NotifiactionManager, ShareSDK beside
        /// ShareSDKManager; every unassigned public GameObject, Component or AudioClip field is wired,
        /// in turn, to a blank placeholder child named after the field. Then the scene values.
        /// </summary>
        public static void Build()
        {
            // Only concrete classes whose direct base is PersistentSingleton<T> are found, in the
            // assemblies of GameManager and AdmobManager; Distinct drops the repeats when both
            // types share one assembly.
            Type[] singletons = new[] { typeof(GameManager), typeof(AdmobManager) }
                .SelectMany(t => t.Assembly.GetTypes())
                .Where(t => !t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType
                    && t.BaseType.GetGenericTypeDefinition() == typeof(PersistentSingleton<>))
                .Distinct().ToArray();
            // NotifiactionManager is appended to the found types and gets its own object too.
            foreach (Type type in singletons.Append(typeof(NotifiactionManager)))
            {
                var go = new GameObject(type.Name);
                // ShareSDK is added before the manager itself, and is then assigned to the
                // manager's ssdk.
                if (type == typeof(ShareSDKManager))
                {
                    go.AddComponent<ShareSDK>();
                }
                go.AddComponent(type);
            }
            PersistentSingleton<ShareSDKManager>.Instance.ssdk = PersistentSingleton<ShareSDKManager>.Instance.GetComponent<ShareSDK>();

            UIManager ui = PersistentSingleton<UIManager>.Instance;
            // Every public UIManager field except gameUI and assetUI gets an inactive empty child
            // named after it; wire later finds these children by name, so those panels start
            // hidden while gameUI and assetUI are made active.
            foreach (FieldInfo f in typeof(UIManager).GetFields())
            {
                if (f.Name != "gameUI" && f.Name != "assetUI")
                {
                    placeholder(ui.gameObject, f.Name).SetActive(false);
                }
            }
            // The scene list is copied first because wire creates objects while it runs.
            foreach (GameObject go in EngineHost.SceneObjects.ToList())
            {
                wire(go);
            }
            // Moving the three pad buttons under pad lets LevelUI.useDpad show or hide them
            // together.
            foreach (Button button in new[] { ui.levelUI.leftBtn, ui.levelUI.rightBtn, ui.levelUI.downBtn })
            {
                button.transform.parent = ui.levelUI.pad.transform;
            }

            LevelManager level = PersistentSingleton<LevelManager>.Instance;
            level.xSize = 2;
            level.ySize = 8;
            level.removeAudio = new[] { new AudioClip { name = "remove0" }, new AudioClip { name = "remove1" }, new AudioClip { name = "remove2" } };
            level.powerPreNames = new[] { "power/coin0", "power/coin1", "power/coin2", "power/coin3" };

            // The weights add up to 100: 30+20+15+10+5+5+5+10.
            PersistentSingleton<LuckManager>.Instance.luckItems = new[]
            {
                new LuckItem { id = 0, type = LuckType.Gold, value = 50, weight = 30 },
                new LuckItem { id = 1, type = LuckType.Gold, value = 100, weight = 20 },
                new LuckItem { id = 2, type = LuckType.Again, weight = 15 },
                new LuckItem { id = 3, type = LuckType.Gold, value = 200, weight = 10 },
                new LuckItem { id = 4, type = LuckType.Cube, value = 2, weight = 5 },
                new LuckItem { id = 5, type = LuckType.Gold, value = 500, weight = 5 },
                new LuckItem { id = 6, type = LuckType.Cube, value = 3, weight = 5 },
                new LuckItem { id = 7, type = LuckType.Gold, value = 20, weight = 10 },
            };

            // Each slot is wired before ShopItem is added, so ShopItem's own fields are only
            // filled by the second loop below.
            ui.shopUI.items = Enumerable.Range(0, 6).Select(i =>
            {
                GameObject item = placeholder(ui.shopUI.gameObject, "item" + i);
                wire(item);
                return item.AddComponent<ShopItem>();
            }).ToArray();
            foreach (ShopItem item in ui.shopUI.items)
            {
                wire(item.gameObject);
            }

            // Clearing first keeps a second Build from leaving old signs in the list.
            Badges.Clear();
            badge<CanCacha>(ui.gameUI.gachaBtn.gameObject, "gachaSign");
            badge<CanGift>(ui.gameUI.giftBtn.gameObject, "sign");
            badge<CanLuckWheel>(ui.gameUI.luckBtn.gameObject, "sign");
        }

        /// <summary>
        /// Adds T to the button and, by reflection, sets T's public field of the given name to a
        /// new child of that name, which is also recorded in Badges for Show.
        /// </summary>
        static void badge<T>(GameObject button, string field) where T : Component
        {
            T badge = button.AddComponent<T>();
            GameObject sign = placeholder(button, field);
            typeof(T).GetField(field).SetValue(badge, sign);
            Badges.Add(sign);
        }

        static GameObject placeholder(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>Wires each unassigned public field of the object's components, then the new children's.</summary>
        static void wire(GameObject go)
        {
            // Only components on go itself are taken, and copied to a list because AddComponent
            // may add more to go while looping.
            foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go).ToList())
            {
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.FieldType == typeof(AudioClip))
                    {
                        // An empty AudioClip field gets a blank clip named after the field.
                        if (!(f.GetValue(c) as AudioClip)) f.SetValue(c, new AudioClip { name = f.Name });
                        continue;
                    }
                    if (f.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(f.FieldType)) continue;
                    // Fields already holding an object are left alone, so values set earlier in
                    // Build survive.
                    if (f.GetValue(c) as UnityEngine.Object) continue;
                    // A child already named after the field, such as the inactive UIManager
                    // panels, is reused; otherwise a new one is made.
                    GameObject child = go.transform.Find(f.Name)?.gameObject ?? placeholder(go, f.Name);
                    if (f.FieldType == typeof(GameObject))
                    {
                        f.SetValue(c, child);
                    }
                    else
                    {
                        // An existing component of the field's type on the child is reused;
                        // Transform is taken from the child since every object already has one;
                        // any other type is added.
                        f.SetValue(c, child.GetComponent(f.FieldType) ?? (f.FieldType == typeof(Transform) ? child.transform : child.AddComponent(f.FieldType)));
                    }
                    // The child is then wired itself, so nested panels get their fields as well.
                    wire(child);
                }
            }
        }
    }
}
