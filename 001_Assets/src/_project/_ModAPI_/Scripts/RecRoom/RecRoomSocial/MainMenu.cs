/*
 * Builds the static list of top-level main-menu entries and defines the item type they are made
 * from. MainMenuModule fills MenuItems once, in its static constructor, with buttons that carry a
 * tooltip, a Priority, an optional modifier-plus-key shortcut and either an OnClick action or
 * children. A MainMenuItem gets its children from a fixed ManualChildren list or from a
 * FunctionChildren delegate that builds them on demand. Its Children property hides that choice
 * from whoever walks the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;

public class MainMenu
{
    
    public void AddChild(MainMenuItem parent, MainMenuItem child)
    {
    }
}

public static class MainMenuModule
{
    /// <summary>
    /// The static constructor below fills this list, and the runtime runs that constructor before
    /// the first access, so readers see it filled unless it is later reassigned.
    /// </summary>
    public static List<MainMenuItem> MenuItems;

    static MainMenuModule()
    {

        MenuItems = new List<MainMenuItem>();
        // Top-level entries are added in Priority order 10 through 80, so list order and Priority
        // agree. The World entry has an empty OnClick and no children, so activating it does
        // nothing.
        MenuItems.Add(new MainMenuItem()
        {
            Name = "World",
            Type = MenuItemType.Button,
            Tooltip = "Return to the world",
            Priority = 10,
            Modifier = EventModifiers.Control,
            Shortcut = KeyCode.W,
            OnClick = () =>
            {
            }
        });
        // Social has no OnClick. Its ManualChildren make HasChildren true, and these sub-items are
        // built once here and reused every time the menu is shown.
        MenuItems.Add(new MainMenuItem()
        {
            Name = "Social",
            Type = MenuItemType.Button,
            Tooltip = "Find people, events and activities!",
            Priority = 20,
            Modifier = EventModifiers.Control,
            Shortcut = KeyCode.S,
            ManualChildren = new List<MainMenuItem>()
            {
                new MainMenuItem()
                {
                    // Friends uses FunctionChildren instead of a fixed list, so its sub-entries
                    // are rebuilt from Session.FriendList every time Children is read and follow
                    // the current friend list.
                    Name = "Friends",
                    Type = MenuItemType.Button,
                    FunctionChildren = () =>
                    {
                        var friends = Session.FriendList.Friends;
                        // Friends that WorldBook reports as in the space get key 1 and come first.
                        // LINQ ordering is stable, so [A out, B in, C out] becomes [B, A, C].
                        // ToArray runs the query once per read.
                        return friends.OrderByDescending(a => WorldBook.IsUserIdInSpace((uint) a.ID) ? 1 : 0).Select(a => new MainMenuItem()
                        {
                            Name = a.Name,
                            Type = MenuItemType.Button,
                            OnClick = () =>
                            {
                                // Each friend's lambda captures its own friend a, shows a message
                                // with that name and then closes the main menu.
                                Global.ShowMessage(a.Name + "'s Profile");
                                UnityAPI.MethodUtility.HideMainMenu();
                            }
                        }).ToArray();
                    }
                },
                new MainMenuItem()
                {
                    Name = "Profile",
                    Type = MenuItemType.Button,
                    OnClick = () =>
                    {
                        // Opens the player window for the local avatar ID held by Session.
                        UIManager.PlayerWin.Show(Session.AvatarID);
                    }
                },
                new MainMenuItem()
                {
                    Name = "Events",
                    Type = MenuItemType.Button,
                    OnClick = () =>
                    {
                    }
                },
                new MainMenuItem()
                {
                    Name = "Forums",
                    Type = MenuItemType.Button,
                    OnClick = () =>
                    {
                        // The Forums, Blog and Setup XMPP entries each pass a fixed address to
                        // Application.OpenURL, which opens it outside the application.
                        Application.OpenURL("https://forum.metaverse.example/");
                    }
                },
                new MainMenuItem()
                {
                    Name = "Blog",
                    Type = MenuItemType.Button,
                    OnClick = () =>
                    {
                        Application.OpenURL("https://blog.metaverse.example/");
                    }
                },
                new MainMenuItem()
                {
                    Name = "Setup XMPP",
                    Type = MenuItemType.Button,
                    OnClick = () =>
                    {
                        Application.OpenURL("http://blog.metaverse.example/entry/inworld-xmpp-gateway-now-open");
                    }
                }
            }
        });
        MenuItems.Add(new MainMenuItem()
        {
            Name = "Places",
            Type = MenuItemType.Button,
            Tooltip = "Places you can visit and explore!",
            Priority = 30,
            ManualChildren = new List<MainMenuItem>()
            {
                new MainMenuItem()
                {
                    Name = "Popular Places",
                    Type = MenuItemType.Button,
                    OnClick = () =>
                    {
                        UIManager.MapWin.Show(RoomCategory.PublicRoom);
                    }
                },
                new MainMenuItem()
                {
                    Name = "Friends Regions",
                    Type = MenuItemType.Button,
                    OnClick = () =>
                    {
                        UIManager.MapWin.Show(RoomCategory.PrivateRoom);
                    }
                }
            }
        });
        MenuItems.Add(new MainMenuItem()
        {
            Name = "Inventory",
            Type = MenuItemType.Button,
            Tooltip = "Items you own",
            Priority = 40,
            Modifier = EventModifiers.Control,
            Shortcut = KeyCode.I,
            OnClick = () =>
            {
                // Opens the inventory window with empty strings, null and 0 as its four arguments.
                UIManager.InventoryWin.Show("", null, 0, "");
            }
        });
        MenuItems.Add(new MainMenuItem()
        {
            Name = "Outfit",
            Type = MenuItemType.Button,
            Tooltip = "Change your appearance",
            Priority = 50,
            Modifier = EventModifiers.Control,
            Shortcut = KeyCode.O,
            OnClick = () =>
            {
                UIManager.OutfitWin.Show();
            }
        });
        MenuItems.Add(new MainMenuItem()
        {
            Name = "Shop",
            Type = MenuItemType.Button,
            Tooltip = "Find new items from our talented creator community",
            Priority = 60,
            Modifier = EventModifiers.Control,
            Shortcut = KeyCode.I,
            OnClick = () =>
            {
                UIManager.ShopWin.Show(Constants.Type.Clothes, null);
            }
        });
        MenuItems.Add(new MainMenuItem()
        {
            Name = "Settings",
            Type = MenuItemType.Button,
            Tooltip = "Change how Teldevik works on your computer",
            Priority = 70,
            Modifier = EventModifiers.Control,
            Shortcut = KeyCode.Slash,
            OnClick = () =>
            {
                UIManager.SettingWin.Show();
            }
        });
        MenuItems.Add(new MainMenuItem()
        {
            Name = "Help",
            Type = MenuItemType.Button,
            Tooltip = "Get help",
            Priority = 80,
            Modifier = EventModifiers.None,
            Shortcut = KeyCode.F1,
            OnClick = () =>
            {
                UIManager.HelpWin.Show();
            }
        });
    }
}

/// <summary>
/// One menu node: display text, ordering, shortcut, callbacks and up to two child sources, of which
/// Children uses only one.
/// </summary>
public class MainMenuItem
{
    public MenuItemType Type;
    public string Name;
    public string Tooltip;
    public int Priority;
    public EventModifiers Modifier;
    public KeyCode Shortcut;
    public Action OnClick;
    public Action<string> OnSubmit;

    public List<MainMenuItem> ManualChildren;
    public Func<MainMenuItem[]> FunctionChildren;


    /// <summary>
    /// True when either child source is set, even if the list or the delegate's result is empty.
    /// Children returns null when this is false, so callers should check this first.
    /// </summary>
    public bool HasChildren
    {
        get
        {
            return ManualChildren != null || FunctionChildren != null;
        }
    }
    /// <summary>
    /// ManualChildren wins when both are set. Otherwise FunctionChildren is invoked on every read,
    /// so its work repeats each time the menu is walked.
    /// </summary>
    public IEnumerable<MainMenuItem> Children
    {
        get
        {
            if (ManualChildren != null)
            {
                return ManualChildren;
            }
            if (FunctionChildren != null)
            {
                return FunctionChildren();
            }

            return null;
        }
    }

}
