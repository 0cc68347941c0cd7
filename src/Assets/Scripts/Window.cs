/*
 * Models one window slot of a building and offers static queries that pick slots by content. Each
 * Window records its content type, the GameObject placed in it, its coordinates, and two flags
 * that allow people or fire there. SetContent changes the type and the object together. The static
 * helpers filter an array of windows by these fields.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    public class Window
    {
        public enum WindowContentType
        {
            None,
            Fire,
            Person,
            Cat,
            Water
        }
        public WindowContentType Content;
        /// <summary>
        /// The setter is private, so this object changes only through SetContent, together with
        /// Content.
        /// </summary>
        public GameObject RelatedContent { get; private set; }
        public float x;
        public float y;

        /// <summary>
        /// Both flags default to true. Clearing one removes the window from the matching spawn
        /// query without affecting the free-window count.
        /// </summary>
        public bool AllowPerson = true;
        public bool AllowFire = true;

        public void SetContent(WindowContentType contentType, GameObject relatedContent)
        {
            this.Content = contentType;
            this.RelatedContent = relatedContent;
        }

        public static Window[] GetWindowsToSpawnPeople(Window[] windows, Window except)
        {
            // The except window is excluded by reference. For example, with four empty windows,
            // one disallowing people and another passed as except, two windows are returned.
            return windows.Where(w => w.Content == WindowContentType.None && 
                                      w.AllowPerson &&
                                      w != except ).ToArray();
        }

        public static Window[] GetWindowsToSpawnFire(Window[] windows)
        {
            return windows.Where(w => w.Content == WindowContentType.None && 
                                      w.AllowFire).ToArray();
        }

        /// <summary>
        /// Counts every window whose content is None, whatever its AllowPerson or AllowFire flags
        /// say.
        /// </summary>
        public static int GetFreeWindowCount(Window[] windows)
        {
            return windows.Where(w => w.Content == WindowContentType.None).Count();
        }

        public static int GetPeopleOnWindowsCount(Window[] windows)
        {
            return windows.Where(w => w.Content == WindowContentType.Person).Count();
        }
    }
}
