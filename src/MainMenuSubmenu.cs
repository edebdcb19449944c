/*
 * Names the main menu's submenus; Main is the only one listed.
 */
using UnityEngine;

namespace CwtD
{
    public enum MainMenuSubmenu
    {
        Main
    }
}
