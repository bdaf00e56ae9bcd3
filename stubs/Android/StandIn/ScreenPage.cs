// Part of the console screen (the device's display stand-in): turns the page on top into numbered
// lines (title, tabs, labels, entries, editors, search bars, buttons, switches, pickers, date
// pickers, list rows, toolbar items), each with what a tap, typed text, a pick or a date does to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Android.StandIn
{
    /// <summary>One numbered line of the screen and what the commands do to it.</summary>
    internal sealed class Line
    {
        public string Text;
        public Action Tap;
        public Action<string> Type;
        public Action<int> Pick;
        public Action<DateTime> Date;

        /// <summary>A line a dialog does not cover (the notification tray).</summary>
        public bool OverDialogs;
    }

    internal sealed class ScreenPage
    {
        private readonly List<Line> lines = new List<Line>();

        /// <summary>The lines of the page on top of the chain (root page first).</summary>
        public static List<Line> Render(IList<Page> chain)
        {
            var screen = new ScreenPage();
            var page = chain.Last();
            var titled = chain.Count > 1 && chain[chain.Count - 2] is TabbedPage ? chain[chain.Count - 2] : page;
            screen.Add("Title: " + titled.Title);
            foreach (var tabs in chain.OfType<TabbedPage>())
            {
                foreach (var tab in tabs.Children)
                {
                    var selected = tab;
                    screen.Add("Tab: " + tab.Title + (tab == tabs.CurrentPage ? " [selected]" : string.Empty), () => tabs.CurrentPage = selected);
                }
            }
            if (page.IsBusy)
            {
                screen.Add("Busy: ...");
            }
            // Only the content of a ContentPage is shown. Any other page on top shows just its
            // title, its tabs, the busy line and the toolbar, whereas a real device would show the
            // whole page.
            screen.Walk(page is ContentPage content ? content.Content : null, null);
            foreach (var item in ToolbarItems(chain))
            {
                var controller = (IMenuItemController)item;
                screen.Add("Toolbar: " + item.Text + Disabled(controller.IsEnabled), Enabled(controller.IsEnabled, controller.Activate));
            }
            return screen.lines;
        }

        /// <summary>The toolbar shows the items of every page of the chain, and of the menu shell's menu.</summary>
        private static IEnumerable<ToolbarItem> ToolbarItems(IList<Page> chain)
        {
            var pages = new List<Page>(chain);
            pages.AddRange(chain.OfType<MasterDetailPage>().Select(shell => shell.Master));
            pages.AddRange(chain.OfType<FlyoutPage>().Select(shell => shell.Flyout));
            return pages.Where(p => p != null).SelectMany(p => p.ToolbarItems).Distinct();
        }

        private void Add(string text, Action tap = null)
        {
            lines.Add(new Line { Text = text, Tap = tap });
        }

        private void Walk(Element element, Action areaTap)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
            {
                return;
            }
            var tap = TapOf(element) ?? areaTap;
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (text.Length > 0)
                    {
                        Add("Label: " + text, tap);
                    }
                    return;
                case Button button:
                    Add("Button: " + button.Text + Disabled(button.IsEnabled), Enabled(button.IsEnabled, ((IButtonController)button).SendClicked));
                    return;
                case Entry entry:
                    lines.Add(new Line
                    {
                        Text = "Entry" + Hint(entry.Placeholder) + ": [" + (entry.IsPassword ? new string('*', (entry.Text ?? string.Empty).Length) : entry.Text) + "]" + Disabled(entry.IsEnabled && !entry.IsReadOnly),
                        Tap = tap,
                        Type = Enabled<string>(entry.IsEnabled && !entry.IsReadOnly, value => entry.Text = value)
                    });
                    return;
                case Editor editor:
                    lines.Add(new Line
                    {
                        Text = "Editor" + Hint(editor.Placeholder) + ": [" + OneLine(editor.Text) + "]" + Disabled(editor.IsEnabled && !editor.IsReadOnly),
                        Tap = tap,
                        Type = Enabled<string>(editor.IsEnabled && !editor.IsReadOnly, value => editor.Text = value)
                    });
                    return;
                case SearchBar search:
                    lines.Add(new Line
                    {
                        Text = "Search" + Hint(search.Placeholder) + ": [" + search.Text + "]" + Disabled(search.IsEnabled),
                        Tap = tap,
                        Type = Enabled<string>(search.IsEnabled, value =>
                        {
                            search.Text = value;
                            ((ISearchBarController)search).OnSearchButtonPressed();
                        })
                    });
                    return;
                case Switch toggle:
                    Add("Switch: [" + (toggle.IsToggled ? "on" : "off") + "]" + Disabled(toggle.IsEnabled), Enabled(toggle.IsEnabled, () => toggle.IsToggled = !toggle.IsToggled));
                    return;
                case CheckBox check:
                    Add("CheckBox: [" + (check.IsChecked ? "x" : " ") + "]" + Disabled(check.IsEnabled), Enabled(check.IsEnabled, () => check.IsChecked = !check.IsChecked));
                    return;
                case Picker picker:
                    var items = picker.Items.ToList();
                    lines.Add(new Line
                    {
                        Text = "Picker" + Hint(picker.Title) + ": [" + (picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : string.Empty) + "]"
                            + Disabled(picker.IsEnabled) + "  " + string.Join("  ", items.Select((item, i) => i + "=" + item)),
                        Tap = tap,
                        Pick = Enabled<int>(picker.IsEnabled, index =>
                        {
                            if (index < -1 || index >= picker.Items.Count)
                            {
                                throw new CommandException("the picker has no item " + index);
                            }
                            picker.SelectedIndex = index;
                        })
                    });
                    return;
                case DatePicker date:
                    lines.Add(new Line
                    {
                        Text = "Date: [" + date.Date.ToString("yyyy-MM-dd") + "]" + Disabled(date.IsEnabled),
                        Tap = tap,
                        Date = Enabled<DateTime>(date.IsEnabled, value => date.Date = value)
                    });
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        Add("Busy: ...");
                    }
                    return;
                case ListView list:
                    Rows(list);
                    return;
                case TableView table:
                    Table(table);
                    return;
            }
            var before = lines.Count;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child, tap);
            }
            if (lines.Count == before && TapOf(element) != null)
            {
                Add("Tap: (area)", tap);
            }
        }

        private void Rows(ListView list)
        {
            var controller = (IListViewController)list;
            Walk(controller.HeaderElement, null);
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    Add("Group: " + CellText(group.HeaderContent, new List<Line>()));
                    for (var i = 0; i < group.Count; i++)
                    {
                        int groupIndex = g, index = i;
                        var cell = group[i];
                        Row(cell, () => controller.NotifyRowTapped(groupIndex, index, cell));
                    }
                }
            }
            else
            {
                for (var i = 0; i < items.Count; i++)
                {
                    var index = i;
                    var cell = items[i];
                    Row(cell, () => controller.NotifyRowTapped(index, cell));
                }
            }
            Walk(controller.FooterElement, null);
            if (list.IsPullToRefreshEnabled && controller.RefreshAllowed)
            {
                Add("Refresh: pull to refresh" + (list.IsRefreshing ? " (refreshing)" : string.Empty), controller.SendRefreshing);
            }
        }

        private void Table(TableView table)
        {
            foreach (var section in table.Root)
            {
                if (!string.IsNullOrEmpty(section.Title))
                {
                    Add("Section: " + section.Title);
                }
                foreach (var cell in section)
                {
                    var tapped = cell;
                    Row(cell, () => Tapped(tapped));
                }
            }
        }

        /// <summary>A list or table row on one line; the buttons inside a row get lines of their own.</summary>
        private void Row(Cell cell, Action tap)
        {
            var parts = new List<Line>();
            var line = new Line { Text = "Row: " + CellText(cell, parts) + Disabled(cell.IsEnabled), Tap = Enabled(cell.IsEnabled, tap) };
            if (cell is SwitchCell switchCell)
            {
                line.Tap = () => switchCell.On = !switchCell.On;
            }
            if (cell is EntryCell entryCell)
            {
                line.Type = value => entryCell.Text = value;
            }
            lines.Add(line);
            lines.AddRange(parts);
        }

        private static string CellText(Cell cell, List<Line> parts)
        {
            switch (cell)
            {
                case TextCell text:
                    return string.IsNullOrEmpty(text.Detail) ? text.Text : text.Text + " | " + text.Detail;
                case SwitchCell switchCell:
                    return switchCell.Text + " [" + (switchCell.On ? "on" : "off") + "]";
                case EntryCell entry:
                    return entry.Label + " [" + entry.Text + "]";
                case ViewCell view:
                    var texts = new List<string>();
                    CellParts(view.View, texts, parts);
                    return string.Join(" | ", texts);
                default:
                    return string.Empty;
            }
        }

        private static void CellParts(Element element, List<string> texts, List<Line> parts)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (text.Length > 0)
                    {
                        texts.Add(text);
                    }
                    return;
                case Button button:
                    parts.Add(new Line { Text = "  Button: " + button.Text + Disabled(button.IsEnabled), Tap = Enabled(button.IsEnabled, ((IButtonController)button).SendClicked) });
                    return;
                case Switch toggle:
                    parts.Add(new Line { Text = "  Switch: [" + (toggle.IsToggled ? "on" : "off") + "]", Tap = () => toggle.IsToggled = !toggle.IsToggled });
                    return;
                case Entry entry:
                    // An Entry inside a list or table row is only shown as bracketed text and
                    // accepts no typed value, whereas on a device it can be edited in place.
                    texts.Add("[" + entry.Text + "]");
                    return;
            }
            var tap = TapOf(element);
            if (tap != null && element is View view && !(element is Layout))
            {
                parts.Add(new Line { Text = "  Tap: (area)", Tap = tap });
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                CellParts(child, texts, parts);
            }
        }

        private static void Tapped(Cell cell)
        {
            typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(cell, null);
        }

        private static Action TapOf(Element element)
        {
            var view = element as View;
            var gesture = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (gesture == null)
            {
                return null;
            }
            // Only the first TapGestureRecognizer is used, and one tap command fires it once
            // whatever its NumberOfTapsRequired is, whereas a device needs that many taps.
            return () => gesture.SendTapped(view);
        }

        private static string LabelText(Label label)
        {
            var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
            return OneLine(text).Trim();
        }

        private static string OneLine(string text)
        {
            return (text ?? string.Empty).Replace("\r\n", " / ").Replace("\n", " / ");
        }

        private static string Hint(string placeholder)
        {
            return string.IsNullOrEmpty(placeholder) ? string.Empty : " (" + placeholder + ")";
        }

        private static string Disabled(bool enabled)
        {
            return enabled ? string.Empty : " (disabled)";
        }

        private static Action Enabled(bool enabled, Action action)
        {
            return () =>
            {
                if (!enabled)
                {
                    // A command on a disabled control throws, whereas a device ignores the touch.
                    // The enabled flag is the one captured when the lines were built.
                    throw new CommandException("that is disabled");
                }
                action();
            };
        }

        private static Action<T> Enabled<T>(bool enabled, Action<T> action)
        {
            return value =>
            {
                if (!enabled)
                {
                    throw new CommandException("that is disabled");
                }
                action(value);
            };
        }
    }

    /// <summary>A console command that cannot be carried out (no such line, a dialog waiting, ...).</summary>
    public sealed class CommandException : Exception
    {
        public CommandException(string message)
            : base(message)
        {
        }
    }
}
