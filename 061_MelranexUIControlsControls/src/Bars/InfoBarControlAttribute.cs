using System;

namespace Melranex.UI.Controls.Controls.Bars
{
  /// <summary>
  /// Marks a control that may sit in an InfoBar. Inherited = false: a derived class is not marked
  /// unless it declares this attribute itself.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = false)]
  public sealed class InfoBarControlAttribute : Attribute
  {
  }
}
