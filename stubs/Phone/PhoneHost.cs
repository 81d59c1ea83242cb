// Stand-in for the phone that runs the app: it starts Xamarin.Forms on the stand-in platform, lets
// DependencyService find the Android-side services, starts the app, shows the current page as text
// and does what the user asks: tap, type, pick, go back, go to a route.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The phone, to be driven in-process: <see cref="Start()"/>, then <see cref="Screen"/> and
    /// <see cref="Do"/>. Everything the app writes to the console (toasts, alerts, dialogs) is
    /// collected and given back with the next screen.
    /// </summary>
    public class PhoneHost
    {
        private readonly StringBuilder _output = new StringBuilder();
        private readonly DialogInput _input = new DialogInput();
        private readonly HttpWatch _http = new HttpWatch();
        private UiLoop _ui;
        private Screen _last;

        /// <summary>
        /// Longest wait for the app to settle after a command.
        /// </summary>
        public TimeSpan SettleLimit { get; } = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Set once the user asked to quit.
        /// </summary>
        public bool Quit { get; private set; }

        public Application App { get; private set; }

        /// <summary>
        /// Starts the app with the phone's services; gives what the app wrote and the first screen.
        /// </summary>
        public string Start()
        {
            Console.SetOut(TextWriter.Synchronized(new OutputWriter(_output)));
            Console.SetIn(_input);
            DiagnosticListener.AllListeners.Subscribe(_http);
            var baseline = BusyWorkers();
            _ui = new UiLoop { AfterEach = ShowShellContent };
            Device.PlatformServices = new PlatformServices(_ui);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            // The app's own files folder, which a phone always has.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            RegisterServices();
            _ui.Invoke(() =>
            {
                App = new RalriTix.App();
                // As the Android platform does: the app starts, its main page is shown, and a new
                // main page takes the place of the old one.
                App.PropertyChanging += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        App.MainPage?.SendDisappearing();
                };
                App.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        App.MainPage?.SendAppearing();
                };
                App.SendStart();
                App.MainPage?.SendAppearing();
            });
            Settle(baseline);
            return Report();
        }

        /// <summary>
        /// As the platform's Shell renderer does: the page of the Shell's current content is made
        /// once that content is shown, which is when no page is pushed on its section (Shell then
        /// sends it Appearing).
        /// </summary>
        private static void ShowShellContent()
        {
            if (Xamarin.Forms.Application.Current?.MainPage is Shell shell && shell.CurrentItem?.CurrentItem is ShellSection section
                && section.Stack.Count == 1 && section.CurrentItem is IShellContentController content)
                content.GetOrCreateContent();
        }

        /// <summary>
        /// Loads the Android project (RalriTix.Droid) as the phone's app package, so that
        /// DependencyService finds the services it marks with [assembly: Dependency].
        /// </summary>
        private static void RegisterServices()
        {
            Assembly.Load("RalriTix.Droid");
        }

        /// <summary>
        /// What the app wrote since the last call, and the current screen.
        /// </summary>
        public string Screen()
        {
            return Report();
        }

        /// <summary>
        /// Does one command (see <see cref="Help"/>), waits until the app settles, and gives what the
        /// app wrote and the screen. While a dialog waits, the line is its answer.
        /// </summary>
        public string Do(string command)
        {
            command = (command ?? "").Trim();
            var baseline = BusyWorkers();
            if (_input.Waiting > 0)
            {
                Console.Out.WriteLine("[answer] " + command);
                _input.Answer(command);
                Settle(baseline);
                return Report();
            }
            var verb = command.Split(' ')[0].ToLowerInvariant();
            var rest = command.Substring(verb.Length).Trim();
            string note = null;
            try
            {
                switch (verb)
                {
                    case "":
                    case "screen":
                        break;
                    case "help":
                        return Help;
                    case "quit":
                        Quit = true;
                        return "";
                    case "flyout":
                        _last = OnUi(() => Render(true));
                        return TakeOutput() + _last.Text;
                    case "wait":
                        note = WaitFor(rest);
                        break;
                    case "tap":
                        note = OnUi(() => Tap(rest));
                        break;
                    case "type":
                    case "submit":
                    case "pick":
                        note = OnUi(() => Enter(verb, rest));
                        break;
                    case "back":
                        note = OnUi(() => Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed() ? null : "nothing to go back to: the app would close");
                        break;
                    case "network":
                        // The phone's network switch: none, local, internet, or auto (this machine's state).
                        var access = rest.ToLowerInvariant() == "auto" ? null : Enum.Parse(typeof(Xamarin.Essentials.NetworkAccess), rest, true).ToString();
                        Environment.SetEnvironmentVariable("PHONE_NETWORK_ACCESS", access);
                        _ui.Post(_ => Xamarin.Essentials.Connectivity.OnNetworkChange(null, EventArgs.Empty), null);
                        break;
                    case "go":
                        _ui.Post(async _ =>
                        {
                            try
                            {
                                await Shell.Current.GoToAsync(rest);
                            }
                            catch (Exception ex)
                            {
                                Console.Out.WriteLine("[navigation failed] " + ex.Message);
                            }
                        }, null);
                        break;
                    default:
                        note = "unknown command; type help";
                        break;
                }
            }
            catch (Exception ex)
            {
                note = ex.Message;
            }
            if (note != null)
                Console.Out.WriteLine("(" + note + ")");
            Settle(baseline);
            return Report();
        }

        public const string Help =
            "Commands:\n" +
            "  screen                 show the page again (also an empty line)\n" +
            "  tap TEXT | tap #N      tap a button, tappable text, toolbar or flyout item, list item, switch\n" +
            "  tap TEXT @ ITEM        tap TEXT inside the list item whose text holds ITEM\n" +
            "  type FIELD = TEXT      type into an entry, editor or search bar (FIELD: placeholder or #N)\n" +
            "  submit FIELD           press Enter in an entry or search bar\n" +
            "  pick ITEM              pick the list item whose text holds ITEM\n" +
            "  pick PICKER = ITEM     choose ITEM in a picker (PICKER: title or #N)\n" +
            "  back                   the back button\n" +
            "  go ROUTE               Shell.Current.GoToAsync(ROUTE)\n" +
            "  flyout                 show the flyout menu with its header\n" +
            "  network none|local|internet|auto   switch the phone's network (auto: this machine's)\n" +
            "  wait TEXT              wait until the screen or the app's messages show TEXT\n" +
            "  quit\n" +
            "While the app shows a dialog, the next line is the answer (y/yes/si or the OK text confirms).\n";

        private T OnUi<T>(Func<T> func)
        {
            T result = default(T);
            _ui.Invoke(() => result = func());
            return result;
        }

        private string Report()
        {
            var screen = OnUi(() => Render(false));
            _last = screen;
            var text = TakeOutput() + screen.Text;
            if (_input.Waiting > 0)
                text += "(a dialog waits for your answer)\n";
            return text;
        }

        private string TakeOutput()
        {
            lock (_output)
            {
                var text = _output.ToString();
                _output.Clear();
                return text;
            }
        }

        /// <summary>
        /// Waits until the UI thread, the thread pool and the HTTP calls have been quiet for a
        /// while, or a dialog waits for an answer, or the limit passes.
        /// </summary>
        private void Settle(int baseline)
        {
            var limit = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            long completed = ThreadPool.CompletedWorkItemCount;
            while (limit.Elapsed < SettleLimit)
            {
                Thread.Sleep(10);
                var done = ThreadPool.CompletedWorkItemCount;
                var busy = _ui.Pending > 0 || _http.InFlight > 0 || ThreadPool.PendingWorkItemCount > 0
                    // A dialog reading its answer holds one worker until the answer comes.
                    || BusyWorkers() - _input.Waiting > baseline || (done != completed && _input.Waiting == 0);
                completed = done;
                if (busy)
                    quiet.Restart();
                else if (_input.Waiting > 0 || quiet.ElapsedMilliseconds >= 60)
                    return;
            }
        }

        private static int BusyWorkers()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            return max - available;
        }

        private string WaitFor(string text)
        {
            var limit = Stopwatch.StartNew();
            var seen = new StringBuilder();
            while (limit.Elapsed < SettleLimit)
            {
                lock (_output)
                    seen.Append(_output);
                if (seen.ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                    || OnUi(() => Render(false).Text).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                    return null;
                seen.Clear();
                Thread.Sleep(50);
            }
            return "not seen: " + text;
        }

        private Page CurrentPage()
        {
            var main = Xamarin.Forms.Application.Current.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
                return Visible(modal);
            return Visible(main);
        }

        private static Page Visible(Page page)
        {
            switch (page)
            {
                case Shell shell:
                    return shell.CurrentPage ?? shell;
                case NavigationPage navigation:
                    return Visible(navigation.CurrentPage);
                case FlyoutPage flyout:
                    return Visible(flyout.Detail);
                case TabbedPage tabs:
                    return Visible(tabs.CurrentPage);
                default:
                    return page;
            }
        }

        private Screen Render(bool flyout)
        {
            var page = CurrentPage();
            var screen = new Screen();
            var shell = Xamarin.Forms.Application.Current.MainPage as Shell;
            var route = shell?.CurrentState?.Location?.ToString();
            screen.Line(0, "== " + (page.Title ?? "") + " (" + page.GetType().Name + (route != null ? ", " + route : "") + ")");
            if (page.IsBusy)
                screen.Line(0, "(busy)");
            foreach (var item in page.ToolbarItems)
                screen.Control(0, "toolbar", item.Text, item.IsEnabled ? () => ((IMenuItemController)item).Activate() : (Action)null);
            if (flyout)
            {
                if (!HasFlyout(shell, page))
                {
                    screen.Line(0, "(no flyout here)");
                    return screen;
                }
                var header = ((IShellController)shell).FlyoutHeader;
                if (header != null)
                    Walk(screen, header, 1, null);
                screen.Line(0, "-- menu");
            }
            if (HasFlyout(shell, page))
            {
                foreach (var group in ((IShellController)shell).GenerateFlyoutGrouping())
                {
                    foreach (var element in group)
                    {
                        var title = (element as BaseShellItem)?.Title ?? (element as MenuItem)?.Text;
                        screen.Control(flyout ? 1 : 0, "menu", title, () => ((IShellController)shell).OnFlyoutItemSelected(element), !flyout);
                    }
                }
            }
            if (flyout)
                return screen;
            screen.Line(0, "--");
            Walk(screen, page is ContentPage content ? content.Content : page, 1, null);
            return screen;
        }

        /// <summary>
        /// Whether the flyout can be opened on this page: Shell.FlyoutBehavior as set nearest to the
        /// page, on it or on its content, section or item, else on the Shell.
        /// </summary>
        private static bool HasFlyout(Shell shell, Page page)
        {
            if (shell == null)
                return false;
            for (Element element = page; element != null && element != shell; element = element.Parent)
                if (element.IsSet(Shell.FlyoutBehaviorProperty))
                    return (FlyoutBehavior)element.GetValue(Shell.FlyoutBehaviorProperty) != FlyoutBehavior.Disabled;
            return shell.FlyoutBehavior != FlyoutBehavior.Disabled;
        }

        /// <summary>
        /// Shows one element and what it holds. Inside a list item the texts go into the item's
        /// line (<paramref name="texts"/>) rather than lines of their own.
        /// </summary>
        private void Walk(Screen screen, Element element, int depth, List<string> texts)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                return;
            var enabled = !(element is VisualElement v) || v.IsEnabled;
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (tap != null)
                        screen.Control(depth, "", text, () => tap.SendTapped(label));
                    else if (!string.IsNullOrEmpty(text))
                    {
                        if (texts != null)
                            texts.Add(text);
                        else
                            screen.Line(depth, text);
                    }
                    return;
                case Button button:
                    // Only Clicked and the button's Command run here; a touch on the Android
                    // platform also raises Pressed and Released around the click, so handlers of
                    // those two events never run in this harness.
                    screen.Control(depth, "button", button.Text, enabled ? button.SendClicked : (Action)null);
                    return;
                case ImageButton image:
                    // As with Button, only the click is sent, with no Pressed or Released event as
                    // a touch on the platform would raise.
                    screen.Control(depth, "button", image.AutomationId ?? (image.Source as FileImageSource)?.File, enabled ? image.SendClicked : (Action)null);
                    return;
                case SearchBar search:
                    // The search text is set in one step with no focus change, so Focused and
                    // Unfocused never run for a search bar here, while typing on the platform
                    // focuses it first.
                    screen.Field(depth, "search", search.Placeholder, search.Text, enabled, value => search.Text = value, search.OnSearchButtonPressed);
                    return;
                case Entry entry:
                    screen.Field(depth, entry.IsPassword ? "password" : "entry", entry.Placeholder, entry.Text, enabled, value => TypeInto(entry, value), entry.SendCompleted);
                    return;
                case Editor editor:
                    // The editor text is set in one step with no focus change, unlike typing on
                    // the platform, where the editor takes the focus first and its Focused and
                    // Unfocused events run.
                    screen.Field(depth, "editor", editor.Placeholder, editor.Text, enabled, value => editor.Text = value, null);
                    return;
                case DatePicker date:
                    // The date is set straight from the typed text with no date dialog, which the
                    // platform opens before a date is chosen.
                    screen.Field(depth, "date", null, date.Date.ToString(date.Format), enabled, value => date.Date = DateTime.Parse(value), null);
                    return;
                case Picker picker:
                    var shown = screen.Field(depth, "picker", picker.Title, picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "", enabled, null, null);
                    shown.Choices = picker.Items.ToList();
                    if (enabled)
                        shown.Choose = index => picker.SelectedIndex = index;
                    if (picker.Items.Count > 0)
                        screen.Line(depth + 1, "{ " + string.Join(" | ", picker.Items) + " }");
                    return;
                case Xamarin.Forms.Switch toggle:
                    screen.Control(depth, "switch " + (toggle.IsToggled ? "on" : "off"), "", enabled ? () => toggle.IsToggled = !toggle.IsToggled : (Action)null);
                    return;
                case CheckBox check:
                    screen.Control(depth, "check " + (check.IsChecked ? "on" : "off"), "", enabled ? () => check.IsChecked = !check.IsChecked : (Action)null);
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        screen.Line(depth, "(busy)");
                    return;
                case ProgressBar progress:
                    screen.Line(depth, "(progress " + Math.Round(progress.Progress * 100) + "%)");
                    return;
                case ListView list:
                    ShowList(screen, list, depth);
                    return;
                case ItemsView items:
                    ShowList(screen, items, depth);
                    return;
                case SwipeView swipe:
                    Walk(screen, swipe.Content, depth, texts);
                    foreach (var item in new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }.Where(x => x != null).SelectMany(x => x).OfType<SwipeItem>())
                        if (item.IsVisible)
                            screen.Control(depth + 1, "swipe", item.Text, item.IsEnabled ? item.OnInvoked : (Action)null);
                    return;
            }
            if (tap != null)
            {
                // A tappable layout: one control named by the texts it holds.
                var inner = new List<string>();
                var control = screen.Control(depth, "", "", () => tap.SendTapped((View)element));
                foreach (var child in element.LogicalChildren)
                    Walk(screen, child, depth + 1, inner);
                control.Text = string.Join(" | ", inner);
                return;
            }
            foreach (var child in element.LogicalChildren)
                Walk(screen, child, depth, texts);
        }

        private static readonly ConditionalWeakTable<BindableObject, Dictionary<object, Element>> Realised =
            new ConditionalWeakTable<BindableObject, Dictionary<object, Element>>();

        /// <summary>
        /// Each item of a ListView or CollectionView, drawn from its template with the item as its
        /// binding context, as the platform does for the rows on screen.
        /// </summary>
        private void ShowList(Screen screen, BindableObject list, int depth)
        {
            var listView = list as ListView;
            var itemsView = list as ItemsView;
            var source = listView?.ItemsSource ?? itemsView?.ItemsSource;
            var template = listView?.ItemTemplate ?? itemsView?.ItemTemplate;
            var realised = Realised.GetValue(list, _ => new Dictionary<object, Element>(ReferenceEqualityComparer.Instance));
            if (source == null)
                return;
            var isGrouped = listView != null && listView.IsGroupingEnabled || itemsView is GroupableItemsView grouped && grouped.IsGrouped;
            // Grouped sources are flattened to their items here: group headers and the list's own
            // header and footer are not drawn, though the platform shows them when the list
            // defines them.
            var groups = isGrouped
                ? source.Cast<object>().Select(g => ((IEnumerable)g).Cast<object>().ToList()).ToList()
                : new List<List<object>> { source.Cast<object>().ToList() };
            var count = 0;
            for (var g = 0; g < groups.Count; g++)
            {
                for (var i = 0; i < groups[g].Count; i++)
                {
                    var item = groups[g][i];
                    if (item == null)
                        continue;
                    count++;
                    // Every item in the source is built and drawn, not only the rows that fit on
                    // screen, which are all a recycling list on the platform creates.
                    if (!realised.TryGetValue(item, out var content))
                    {
                        var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template;
                        content = chosen?.CreateContent() as Element;
                        if (content != null)
                        {
                            content.BindingContext = item;
                            content.Parent = (Element)list;
                        }
                        realised[item] = content;
                    }
                    var row = screen.Control(depth, "item", "", ItemTap(list, isGrouped ? g : -1, i, item, content));
                    var texts = new List<string>();
                    screen.Owner = row;
                    switch (content)
                    {
                        case null:
                            texts.Add(item.ToString());
                            break;
                        case TextCell textCell:
                            texts.Add(textCell.Text);
                            if (!string.IsNullOrEmpty(textCell.Detail))
                                texts.Add(textCell.Detail);
                            break;
                        case ViewCell viewCell:
                            Walk(screen, viewCell.View, depth + 1, texts);
                            break;
                        default:
                            Walk(screen, content, depth + 1, texts);
                            break;
                    }
                    if (content is Cell cell)
                        foreach (var action in cell.ContextActions)
                            screen.Control(depth + 1, "action", action.Text, action.IsEnabled ? () => ((IMenuItemController)action).Activate() : (Action)null);
                    screen.Owner = null;
                    row.Text = string.Join(" | ", texts.Where(x => !string.IsNullOrEmpty(x)));
                }
            }
            if (count == 0)
                screen.Line(depth, "(empty list)");
        }

        private static Action ItemTap(BindableObject list, int group, int index, object item, Element content)
        {
            switch (list)
            {
                case ListView listView:
                    if (group >= 0)
                        return () => listView.NotifyRowTapped(group, index, content as Cell);
                    return () => listView.NotifyRowTapped(index, content as Cell);
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Single:
                    return () => selectable.SelectedItem = item;
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Multiple:
                    return () =>
                    {
                        var selected = selectable.SelectedItems.ToList();
                        if (!selected.Remove(item))
                            selected.Add(item);
                        selectable.UpdateSelectedItems(selected);
                    };
                default:
                    var tap = (content as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    return tap == null ? (Action)null : () => tap.SendTapped((View)content);
            }
        }

        private string Tap(string target)
        {
            var screen = target.StartsWith("#") && _last != null ? _last : Render(false);
            Find(screen, target, c => c.Tap != null).Tap();
            return null;
        }

        private string Enter(string verb, string rest)
        {
            var equals = rest.IndexOf('=');
            var target = (equals < 0 ? rest : rest.Substring(0, equals)).Trim();
            var value = equals < 0 ? null : rest.Substring(equals + 1).Trim();
            var screen = target.StartsWith("#") && _last != null ? _last : Render(false);
            if (verb == "pick" && value == null)
            {
                Find(screen, target, c => c.Kind == "item" && c.Tap != null).Tap();
                return null;
            }
            if (verb == "pick")
            {
                var picker = Find(screen, target, c => c.Choose != null);
                var index = picker.Choices.FindIndex(x => string.Equals(x, value, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                    index = picker.Choices.FindIndex(x => Holds(x, value));
                if (index < 0)
                    return "no such choice: " + value;
                picker.Choose(index);
                return null;
            }
            var field = Find(screen, target, c => verb == "type" ? c.Type != null : c.Submit != null);
            if (verb == "type")
                field.Type(value ?? "");
            else
                field.Submit();
            return null;
        }

        /// <summary>
        /// The control numbered #N, or the first whose text is TEXT, else starts with it, else holds it;
        /// "TEXT @ ITEM" looks only inside the list item whose text holds ITEM.
        /// </summary>
        private static Control Find(Screen screen, string target, Func<Control, bool> fits)
        {
            if (target.StartsWith("#") && int.TryParse(target.Substring(1), out var number))
                return screen.Controls.FirstOrDefault(c => c.Number == number && fits(c))
                    ?? throw new InvalidOperationException("nothing to do with #" + number);
            // The page's own controls before the flyout menu's.
            var candidates = screen.Controls.Where(fits).OrderBy(c => c.Kind == "menu").ToList();
            var at = target.Split(new[] { " @ " }, 2, StringSplitOptions.None);
            if (at.Length == 2)
            {
                var row = candidates.Concat(screen.Controls).FirstOrDefault(c => c.Kind == "item" && Holds(c.Text, at[1]));
                candidates = candidates.Where(c => c.Owner != null && c.Owner == row).ToList();
                target = at[0];
            }
            target = target.Trim();
            return Match(candidates, target)
                ?? throw new InvalidOperationException(Match(screen.Controls, target) != null
                    ? "\"" + target + "\" is disabled"
                    : "nothing to do with \"" + target + "\" on this screen");
        }

        private static Control Match(List<Control> candidates, string target)
        {
            return candidates.FirstOrDefault(c => string.Equals(c.Text?.Trim(), target, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(c => c.Text != null && c.Text.Trim().StartsWith(target, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(c => Holds(c.Text, target));
        }

        /// <summary>
        /// Typing as a user does: the entry takes the focus, gets the text, and loses the focus
        /// (its Focused and Unfocused events run).
        /// </summary>
        private static void TypeInto(Entry entry, string value)
        {
            ((IVisualElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            // The whole text is set at once, so TextChanged runs once with the full value, where a
            // keyboard on the platform changes the text key by key and raises it for each change.
            entry.Text = value;
            ((IVisualElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        private static bool Holds(string text, string part)
        {
            return text != null && text.IndexOf(part.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    /// <summary>
    /// One thing on the screen the user can act on.
    /// </summary>
    internal class Control
    {
        public int Number;
        public string Kind;
        public string Text;
        public Control Owner;
        public Action Tap;
        public Action<string> Type;
        public Action Submit;
        public List<string> Choices;
        public Action<int> Choose;
    }

    /// <summary>
    /// A page drawn as text, with its controls numbered.
    /// </summary>
    internal class Screen
    {
        private readonly List<(int Depth, object Line)> _lines = new List<(int, object)>();

        public List<Control> Controls { get; } = new List<Control>();

        /// <summary>
        /// The list item the controls being added belong to.
        /// </summary>
        public Control Owner;

        public void Line(int depth, string text)
        {
            _lines.Add((depth, text));
        }

        public Control Control(int depth, string kind, string text, Action tap, bool inline = false)
        {
            var control = new Control { Number = Controls.Count + 1, Kind = kind, Text = text, Tap = tap, Owner = Owner };
            Controls.Add(control);
            _lines.Add((inline ? -1 : depth, control));
            return control;
        }

        public Control Field(int depth, string kind, string placeholder, string value, bool enabled, Action<string> type, Action submit)
        {
            var control = Control(depth, kind, placeholder, null);
            control.Type = enabled ? type : null;
            control.Submit = enabled ? submit : null;
            control.Choose = null;
            _lines[_lines.Count - 1] = (depth, new Tuple<Control, string>(control, value));
            return control;
        }

        public string Text
        {
            get
            {
                var text = new StringBuilder();
                var inline = new List<string>();
                foreach (var (depth, line) in _lines)
                {
                    string shown;
                    switch (line)
                    {
                        case Control c:
                            shown = "[#" + c.Number + "] " + (c.Kind == "" ? "" : c.Kind + ": ") + c.Text + (c.Tap == null && c.Kind != "item" ? " (disabled)" : "");
                            break;
                        case Tuple<Control, string> valued:
                            var c2 = valued.Item1;
                            shown = "[#" + c2.Number + "] " + c2.Kind + (string.IsNullOrEmpty(c2.Text) ? "" : " \"" + c2.Text + "\"") + ": " + valued.Item2
                                + (c2.Type == null && c2.Choose == null ? " (disabled)" : "");
                            break;
                        default:
                            shown = (string)line;
                            break;
                    }
                    if (depth < 0)
                    {
                        inline.Add(shown);
                        continue;
                    }
                    if (inline.Count > 0)
                    {
                        text.Append("menu: ").AppendLine(string.Join("  ", inline));
                        inline.Clear();
                    }
                    text.Append(new string(' ', depth * 2)).AppendLine(shown);
                }
                if (inline.Count > 0)
                    text.Append("menu: ").AppendLine(string.Join("  ", inline));
                return text.ToString();
            }
        }
    }

    /// <summary>
    /// Console.In of the app: a dialog that reads a line waits until the user gives the next one.
    /// </summary>
    internal class DialogInput : TextReader
    {
        private readonly BlockingCollection<string> _answers = new BlockingCollection<string>();
        private int _waiting;

        public int Waiting => Volatile.Read(ref _waiting);

        public void Answer(string line)
        {
            _answers.Add(line);
            // The reader has its line once it stops waiting.
            while (Waiting > 0 && _answers.Count > 0)
                Thread.Sleep(1);
        }

        public override string ReadLine()
        {
            Interlocked.Increment(ref _waiting);
            try
            {
                return _answers.Take();
            }
            finally
            {
                Interlocked.Decrement(ref _waiting);
            }
        }
    }

    /// <summary>
    /// Console.Out of the app: collected for the next screen.
    /// </summary>
    internal class OutputWriter : TextWriter
    {
        private readonly StringBuilder _output;

        public OutputWriter(StringBuilder output)
        {
            _output = output;
        }

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            lock (_output)
                _output.Append(value);
        }

        public override void Write(string value)
        {
            lock (_output)
                _output.Append(value);
        }
    }

    /// <summary>
    /// Counts the app's HTTP calls in flight, from the events HttpClient reports.
    /// </summary>
    internal class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private int _inFlight;

        public int InFlight => Volatile.Read(ref _inFlight);

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.Request")
                Interlocked.Increment(ref _inFlight);
            else if (value.Key == "System.Net.Http.Response")
                Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
