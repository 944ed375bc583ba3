/*
 * Lets XAML write a Duration as a number of seconds: Seconds="1.5" yields a Duration of 1.5
 * seconds.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace ObteMex.Transitions
{
    public class DelayMarkupExtension : MarkupExtension
    {
        public double Seconds { get; set; }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Duration(TimeSpan.FromSeconds(Seconds));
        }
    }
}
