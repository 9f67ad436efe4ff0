using TeldeVik.Scripting.Types;
using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    /// Allows control over browser surface components
    /// </summary>
    public class SBrowserSurface
    {
        BrowserSurfaceBaseInternal browserSurface;
        internal SBrowserSurface(BrowserSurfaceBaseInternal target)
        {
            browserSurface = target;
        }
        /// <summary>
        /// Navigates browser to desired url
        /// </summary>
        /// <param name="url">The URL to browse to</param>
        public void SetURL(string url)
        {
            browserSurface.SetURL(url);
        }
        /// <summary>
        /// Navigates backwards (back button)
        /// </summary>
        public void Back()
        {
            browserSurface.Back();
        }
        /// <summary>
        /// Navigates forwards (front button)
        /// </summary>
        public void Forward()
        {
            browserSurface.Forward();
        }
        /// <summary>
        /// Reloads the page in the browser
        /// </summary>
        public void Reload()
        {
            browserSurface.Reload();
        }
        /// <summary> Network access for the page </summary>
        public bool Networked
        {
            get
            {
                return browserSurface.Networked;
            }
            set
            {
                browserSurface.Networked = value;
            }
        }
    }
}
