/*
 * XAML markup extension that appends WhiteLabelingConfig.Instance.ImageSufixName to its Source
 * string and returns null when Source is unset; ContentProperty lets Source be written as content.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RalriTix
{
    [ContentProperty("Source")]
    public class ImageExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
                return null;

            return Source + WhiteLabelingConfig.Instance.ImageSufixName;
        }
    }
}
