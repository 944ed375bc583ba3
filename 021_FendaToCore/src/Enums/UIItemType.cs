/*
 * Kinds of UI element, numbered from 1, so a default value of 0 matches no member.
 */
namespace FendaTo.Core.Enums;

public enum UIItemType
{
    Button = 1,
    CheckBox,
    RadioButton,
    Switch,
    Slider,
    TextBox,
    Dropdown,
    TabOrScreen,
    Hyperlink,

    // Members the application's callers use
    ButtonList,
    ButtonMainMenu,
    Link,
    ListItem,
    Menu,
    Modal,
    Panel,
    Screen,
    SearchBar,
    TabBar,
    UserInterfaceElement,
    /// <summary>
    /// Alias of Switch, sharing its value of 4.
    /// </summary>
    Toggle = Switch,
}
