/*
 * Menu entry data: Title and Icon feed row bindings, and Target is the page type to create.
 */
using System;
using Xamarin.Forms;

namespace TelveNia
{
    public class NavigationMasterItem
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type Target { get; set; }
    }
}
