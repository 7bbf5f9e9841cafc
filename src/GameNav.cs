using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Navigation between the menu's items: one screen shown at a time, and the way back.
/// </summary>
public class GameNav : MonoBehaviour
{
    public class NavItem
    {
        public string id;
        public GameObject screen;
    }

    public static GameNav instance;
    /// <summary>
    /// The first item is the one shown at the start.
    /// </summary>
    public List<NavItem> items = new List<NavItem> ();
    public NavItem selectedNavItem;
    List<NavItem> history = new List<NavItem> ();

    void Awake () {
        instance = this;
        if (items.Count > 0) Show (items[0]);
    }

    /// <summary>
    /// What the menu's buttons call; an unknown id changes nothing.
    /// </summary>
    public void Open (string id) {
        NavItem item = items.Find (i => i.id == id);
        if (item == null) return;
        if (selectedNavItem != null && selectedNavItem != item) history.Add (selectedNavItem);
        Show (item);
    }

    void Show (NavItem item) {
        foreach (NavItem i in items)
            if (i.screen != null) i.screen.SetActive (i == item);
        selectedNavItem = item;
    }

    public void OpenMain () {
        if (SceneManager.GetActiveScene ().name != "Main") SceneManager.LoadScene ("Main");
        else Open ("main");
    }

    public void OpenLogin () {
        Open ("login");
    }

    /// <summary>
    /// With no way back, the main item is shown.
    /// </summary>
    public void OpenPreviousItem () {
        if (history.Count == 0) {
            OpenMain ();
            return;
        }
        NavItem previous = history[history.Count - 1];
        history.RemoveAt (history.Count - 1);
        Show (previous);
    }
}
