/*
 * Implements a debug panel for picking a named deep link from a fixed table, editing its text, and
 * sending it to the DeepLinkProcessor taken from the Caliburn.Micro IoC container. The constructor
 * looks up the panel's elements and builds one toggle per category and one button per table entry.
 * It then restores the checked categories, recent names, favorites and edited templates from
 * PlayerPrefs, and loads the most recent entry. Choosing an entry goes through FillTemplate, which
 * sets lastDeeplink, which ToggleFavorite, ResetTemplate and TriggerDeepLink all act on. Lists are
 * stored as comma-joined strings, and edited templates as comma-joined name\text pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Toasts;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Sys.Debug.DebugBar.DeepLink
{
    public class DebugBarDeepLink : UitkTemplateScript
    {
        /// <summary>
        /// Every key read or written through GetPrefValue and SetPrefValue gets this prefix, so
        /// "CategoryToggled" is stored as "DebugBarDeepLink_CategoryToggled".
        /// </summary>
        private const string DebugBarPrefsPrefix = "DebugBarDeepLink_";

        private static (string Category, string Icon, string Deeplink, string DefaultTemplate)[] templates =
        {
            ("Navigation", "icon-dashboard", "Dashboard", "go-to?path=DashboardScreen&parameters[active-tab]=HomeTab"),
            ("Navigation", "icon-dashboard", "Search", "go-to?path=SearchScreen&parameters[search-screen-type]=Route"),
            ("Navigation", "icon-dashboard", "Routes", "go-to?path=DashboardScreen&parameters[active-tab]=RouteTab"),
            ("Navigation", "icon-dashboard", "Route", "go-to?path=RouteDetailScreen&parameters[route-id]=96513"),
            ("Navigation", "icon-dashboard", "Route Collection", "go-to?path=CollectionDetailScreen&parameters[collection-slug]=5fe656c2f4d6&parameters[collection-type]=Route"),
            ("Navigation", "icon-dashboard", "Route Segments Trophies", "go-to?path=TrophiesScreen"),
            ("Navigation", "icon-dashboard", "Workouts", "go-to?path=DashboardScreen&parameters[active-tab]=WorkoutTab"),
            ("Navigation", "icon-dashboard", "Workout", "go-to?path=WorkoutDetailScreen&parameters[workout-id]=99170"),
            ("Navigation", "icon-dashboard", "Workout Collection", "go-to?path=CollectionDetailScreen&parameters[collection-slug]=recommended&parameters[collection-type]=Workout"),
            ("Navigation", "icon-dashboard", "Power Control Workout", "go-to?path=PowerControlWorkoutDetailScreen"),
            ("Navigation", "icon-dashboard", "Slope Control Workout", "go-to?path=SlopeControlWorkoutDetailScreen"),
            ("Navigation", "icon-dashboard", "Training Plan", "go-to?path=TrainingPlanDetailScreen&parameters[training-plan-id]=1"),
            ("Navigation", "icon-dashboard", "Garage", "go-to?path=AvatarPresets"),
            ("Navigation", "icon-dashboard", "Event", "go-to?path=EventDetailScreen&parameters[event-id]=a7b2d3e5-4c9f-4e6b-b2e0-94b1f867de2a"),
            ("Navigation", "icon-dashboard", "Challenges", "go-to?path=DashboardScreen&parameters[active-tab]=ChallengesTab"),
            ("Navigation", "icon-dashboard", "Challenge Detail", "go-to?path=ChallengeDetailScreen&parameters[challenge-id]=rel300-workout-challenge"),
            ("Navigation", "icon-dashboard", "Global Challenge", "go-to?path=GlobalChallengeDetailScreen"),
            ("Navigation", "icon-dashboard", "Long term challenge", "go-to?path=LongTermChallengeDetailScreen"),
            ("Navigation", "icon-dashboard", "Profile", "go-to?path=UserProfile"),
            ("Navigation", "icon-dashboard", "Career", "go-to?path=Career"),
            ("Navigation", "icon-dashboard", "Achievements", "go-to?path=AchievementsScreen"),
            ("Navigation", "icon-dashboard", "Achievement", "go-to?path=AchievementDetailScreen&parameters[achievement-id]=outdoor013"),
            ("Navigation", "icon-dashboard", "Weekly Goals", "go-to?path=WeeklyGoalsDetailScreen"),
            ("Navigation", "icon-dashboard", "Quest Log", "go-to?path=QuestLogDetailScreen"),
            ("Navigation", "icon-dashboard", "Friends", "go-to?path=FriendsOverviewScreen"),
            ("Navigation", "icon-dashboard", "User Statistics", "show-user-statistics"),
            ("Navigation", "icon-dashboard", "Visited Countries", "show-visited-countries"),
            ("Navigation", "icon-dashboard", "Loyalty Programme", "show-loyalty-programme"),
            ("Navigation", "icon-dashboard", "About App", "show-about-app"),

            ("Training", "icon-ride-default", "Start Ride", "start-route?route-id=96513"),
            ("Training", "icon-ride-default", "Start Workout", "start-workout?workout-id=107827&route-id=78756"),
            ("Training", "icon-ride-default", "Teleport to friend", "teleport-to-friend?firebase-uid=FRIEND_FIREBASE_UID"),

            ("Other", "icon-user-settings", "Connect Strava", "connect-strava"),
            ("Other", "icon-user-settings", "Connect Companion", "connect-companion"),
            ("Other", "icon-user-settings", "Buy Subscription", "buy-subscription"),
            ("Other", "icon-user-settings", "Extend Trial", "extend-trial?campaign-id=1a2b"),
            ("Other", "icon-user-settings", "Accept friend request", "accept-friend-request?friend-request-id={ID}"),
            ("Other", "icon-user-settings", "Reject friend request", "reject-friend-request?friend-request-id={ID}"),
            ("Other", "icon-user-settings", "Accept event invitation", "accept-event-invitation?event-invitation-id={ID}"),
            ("Other", "icon-user-settings", "Reject event invitation", "reject-event-invitation?event-invitation-id={ID}"),
        };

        /// <summary>
        /// Lookup by display name for everything else in the class; SearchChanged,
        /// CreateTemplateButton and TriggerDeepLink index it directly and need the name to be
        /// present.
        /// </summary>
        private static readonly Dictionary<string, (string Category, string Icon, string DefaultTemplate)> DefaultTemplates = templates.ToDictionary(t => t.Deeplink, t => (t.Category, t.Icon, t.DefaultTemplate));

        /// <summary>
        /// Visible only while the current entry has an edited template, as set in FillTemplate.
        /// </summary>
        private readonly Button resetTemplateButton;
        private readonly TextField textField;
        private readonly VisualElement recentList;
        private readonly Label favoriteLabel;
        private readonly VisualElement favoriteList;

        private readonly VisualElement categories;
        private readonly VisualElement allDeeplinksList;
        private readonly VisualElement search;

        /// <summary>
        /// Name of the entry currently in the text field; null until FillTemplate accepts a name,
        /// which the constructor normally does at start.
        /// </summary>
        private string lastDeeplink = null;
        /// <summary>
        /// Oldest name at the front. FillTemplate keeps it at four names at most and replaces the
        /// whole queue when it removes a name.
        /// </summary>
        private Queue<string> lastUsedDeeplinks = new Queue<string>();
        /// <summary>
        /// Kept in the order favorites were added, which is also the order their buttons appear in.
        /// </summary>
        private readonly List<string> favoriteDeeplinks = new List<string>();

        /// <summary>
        /// Maps a table name to edited text that differs from its default; TriggerDeepLink adds and
        /// drops entries.
        /// </summary>
        private readonly Dictionary<string, string> customTemplates = new Dictionary<string, string>();

        public DebugBarDeepLink(VisualElement root) : base(root)
        {
            root.AssertQ<Button>("CloseButton").clicked += root.RemoveFromHierarchy;
            this.textField = root.AssertQ<TextField>("InputField");
            var selectButton = root.AssertQ<Button>("SelectButton");
            var triggerButton = root.AssertQ<Button>("TriggerButton");
            this.resetTemplateButton = root.AssertQ<Button>("ResetTemplateButton");
            var favoriteButton = root.AssertQ<Button>("FavoriteButton");
            this.recentList = root.AssertQ("Recent");
            this.favoriteLabel = root.AssertQ<Label>("FavoriteTitle");
            this.search = root.AssertQ("Search");
            this.favoriteList = root.AssertQ("Favorite");
            this.categories = root.AssertQ("Categories");
            this.allDeeplinksList = root.AssertQ("List");
            var searchField = search.AssertQ<TextField>();


            triggerButton.clicked += TriggerDeepLink;
            // The current display state of the list decides the next one, so this button
            // alternates between showing and hiding the picker.
            selectButton.clicked += () => ShowList(!allDeeplinksList.GetDisplay());
            resetTemplateButton.clicked += ResetTemplate;
            favoriteButton.clicked += ToggleFavorite;
            searchField.RegisterValueChangedCallback(this.SearchChanged);

            categories.Clear();

            // The toggle carries the category name in userData, which ReloadButtons and
            // CategoryToggled read back; any change saves the full set of checked categories.
            foreach (var category in DefaultTemplates.Values.Select(t => t.Category).Distinct())
            {
                var toggle = new Toggle
                {
                    value = true,
                    userData = category
                };
                toggle.RegisterValueChangedCallback(evt => CategoryToggled());
                toggle.AddToClassList("mini-toggle");
                categories.Add(toggle);
                var label = new Label(category);
                label.AddToClassList("bold14", "default");
                label.style.marginRight = 24;

                categories.Add(label);
            }

            allDeeplinksList.Clear();

            // Each button's userData holds its category, which ReloadButtons matches against the
            // checked toggles.
            foreach (var name in DefaultTemplates.Keys)
            {
                allDeeplinksList.Add(CreateTemplateButton(name));
            }


            // When nothing is saved, the default is every category joined, so all start checked. A
            // saved empty string becomes one empty entry and matches no toggle, so all start
            // unchecked.
            var toggledCategories = new HashSet<string>(GetPrefValue("CategoryToggled", string.Join(",", categories.ChildrenList().OfType<Toggle>().Select(t => t.userData as string))).Split(','));

            foreach (var category in categories.ChildrenList().OfType<Toggle>())
            {
                // Setting without notify keeps the restore from calling CategoryToggled and saving
                // the same value straight back.
                category.SetValueWithoutNotify(toggledCategories.Contains(category.userData as string));
            }

            ReloadButtons();

            var serializedLastUsed = GetPrefValue("LastUsedDeeplinks", string.Empty);
            // Splitting an empty string yields one empty entry, which the filter drops, so a
            // missing pref gives an empty queue.
            this.lastUsedDeeplinks = new Queue<string>(serializedLastUsed.Split(',').Where(s => !string.IsNullOrWhiteSpace(s)));

            var serializedFavorites = GetPrefValue("FavoriteDeeplinks", string.Empty);
            this.favoriteDeeplinks = serializedFavorites.Split(',').Where(s => !string.IsNullOrWhiteSpace(s)).ToList();

            // Names no longer in the table stay in the stored list but get no button.
            ReloadFavoriteDeeplinks();

            var serializedTemplates = GetPrefValue("CustomTemplates", string.Empty);
            // Entries that do not split on the backslash into exactly two parts are discarded.
            // This must run before FillTemplate below so that the restored edited text is what
            // appears in the field.
            this.customTemplates = serializedTemplates.Split(',')
                .Select(s => s.Split('\\'))
                .Where(s => s.Length == 2)
                .ToDictionary(s => s[0], s => s[1]);

            // Loads the newest recent name, or the first table entry on first run. Passing false
            // avoids rewriting the recent pref during startup. A stored name missing from the
            // table leaves the field unfilled.
            FillTemplate(lastUsedDeeplinks.LastOrDefault() ?? DefaultTemplates.Keys.FirstOrDefault(), true);
            ShowList(false);
        }


        /// <summary>
        /// Lower-cases the query and splits it on spaces; a button stays visible only if every term
        /// occurs in its name or its default template. For example, "route detail" keeps "Route",
        /// whose template contains "RouteDetailScreen". An empty query shows all buttons. This sets
        /// display directly and does not consult the category toggles.
        /// </summary>
        private void SearchChanged(ChangeEvent<string> evt)
        {
            var parts = evt.newValue.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.ToLower()).ToArray();

            foreach (var button in allDeeplinksList.ChildrenList().OfType<Button>())
            {
                button.SetDisplay(parts.Length == 0 || parts.All(p => button.text.ToLower().Contains(p) || DefaultTemplates[button.text].DefaultTemplate.ToLower().Contains(p)));
            }
        }


        /// <summary>
        /// Unchecking every category saves an empty string, which the constructor restores as all
        /// unchecked.
        /// </summary>
        private void CategoryToggled()
        {
            var cats = string.Join(",", categories.ChildrenList().OfType<Toggle>().Where(t => t.value).Select(t => t.userData as string));
            SetPrefValue("CategoryToggled", cats);
            ReloadButtons();
        }

        /// <summary>
        /// Does nothing until an entry is loaded; otherwise flips its membership, saves the list
        /// and rebuilds the favorite buttons.
        /// </summary>
        private void ToggleFavorite()
        {
            if (string.IsNullOrEmpty(this.lastDeeplink))
                return;

            if (this.favoriteDeeplinks.Contains(this.lastDeeplink))
            {
                this.favoriteDeeplinks.Remove(this.lastDeeplink);
           }
            else
            {
                this.favoriteDeeplinks.Add(this.lastDeeplink);
            }

            SetPrefValue("FavoriteDeeplinks", string.Join(",", this.favoriteDeeplinks));
            ReloadFavoriteDeeplinks();
        }

        /// <summary>
        /// Only acts when the current entry has an edited template. Refilling after the removal
        /// puts the default back and hides the reset button; false skips resaving the recent list.
        /// </summary>
        private void ResetTemplate()
        {
            if (string.IsNullOrEmpty(this.lastDeeplink) || !this.customTemplates.ContainsKey(this.lastDeeplink))
                return;

            this.customTemplates.Remove(this.lastDeeplink);
            FillTemplate(this.lastDeeplink, false);
            SaveCustomTemplates();
        }

        /// <summary>
        /// A null or unknown name only hides the picker and leaves the field, lastDeeplink and
        /// recent list untouched. Edited text wins over the default.
        /// </summary>
        private void FillTemplate(string name, bool save = true)
        {
            if (name == null || !DefaultTemplates.TryGetValue(name, out var def))
            {
                ShowList(false);
                return;
            }

            this.lastDeeplink = name;
            textField.value = this.customTemplates.TryGetValue(name, out var customTemplate) ? customTemplate : def.DefaultTemplate;

            // Removing an existing copy first moves a reused name to the back instead of
            // duplicating it.
            if (this.lastUsedDeeplinks.Contains(name))
            {
                this.lastUsedDeeplinks = new Queue<string>(this.lastUsedDeeplinks.Where(s => s != name));
            }

            this.lastUsedDeeplinks.Enqueue(name);

            // Trims the oldest name. Example: [A,B,C,D] then B gives [A,C,D,B]; then E gives
            // [A,C,D,B,E] and A is dropped, leaving [C,D,B,E].
            if (this.lastUsedDeeplinks.Count > 4)
            {
                this.lastUsedDeeplinks.Dequeue();
            }

            resetTemplateButton.SetDisplay(this.customTemplates.ContainsKey(name));

            if (save)
            {
                SetPrefValue("LastUsedDeeplinks", string.Join(",", this.lastUsedDeeplinks));
            }

            ReloadLastUsedDeeplinks();
            ShowList(false);
        }

        /// <summary>
        /// Shows exactly the buttons whose category is checked, replacing any visibility that
        /// SearchChanged set.
        /// </summary>
        private void ReloadButtons()
        {
            var toggledCategories = new HashSet<string>(categories.ChildrenList().OfType<Toggle>().Where(t => t.value).Select(t => t.userData as string));

            foreach (var button in allDeeplinksList.ChildrenList().OfType<Button>())
            {
                button.SetDisplay(toggledCategories.Contains(button.userData as string));
            }
        }

        private void ReloadLastUsedDeeplinks()
        {
            recentList.Clear();

            // Reversed so the newest name is listed first; [C,D,B,E] displays as E, B, D, C.
            foreach (var name in this.lastUsedDeeplinks.Reverse())
            {
                if (DefaultTemplates.ContainsKey(name))
                {
                    recentList.Add(CreateTemplateButton(name));
                }
            }
        }

        private void ReloadFavoriteDeeplinks()
        {
            favoriteList.Clear();

            foreach (var name in this.favoriteDeeplinks)
            {
                if (DefaultTemplates.ContainsKey(name))
                {
                    favoriteList.Add(CreateTemplateButton(name));
                }
            }

            // The count includes stored names with no table entry, so the title can show above an
            // empty list.
            favoriteLabel.SetDisplay(this.favoriteDeeplinks.Count > 0);
        }

        /// <summary>
        /// The name must be a table key, or the indexer throws. Clicking the button loads the entry
        /// and saves the recent list. The text is the name, which SearchChanged uses as the lookup
        /// key.
        /// </summary>
        private Button CreateTemplateButton(string name)
        {
            var def = DefaultTemplates[name];
            var button = new Button(() => FillTemplate(name, true))
            {
                text = name,
                userData = def.Category,
            };

            button.iconImage = Background.FromVectorImage(Resources.Load<VectorImage>("Images/Vector/" + def.Icon));
            return button;
        }

        /// <summary>
        /// The list, the category toggles and the search box are always shown or hidden together.
        /// </summary>
        private void ShowList(bool show)
        {
            allDeeplinksList.SetDisplay(show);
            categories.SetDisplay(show);
            search.SetDisplay(show);
        }

        /// <summary>
        /// Before sending, this reconciles the text with the stored templates. If the text differs
        /// from both the default and any edit, it is stored as the new edit. If it equals the
        /// default while an edit exists, the edit is dropped. Otherwise nothing changes. Edits are
        /// saved even when processing later fails.
        /// </summary>
        private void TriggerDeepLink()
        {
            var template = textField.value;

            var defaultTemplate = DefaultTemplates[this.lastDeeplink].DefaultTemplate;
            this.customTemplates.TryGetValue(this.lastDeeplink, out var customTemplate);


            if (defaultTemplate != template && customTemplate != template)
            {
                this.customTemplates[this.lastDeeplink] = template;
                SaveCustomTemplates();
            }
            else if (customTemplate != null && defaultTemplate == template)
            {
                this.customTemplates.Remove(this.lastDeeplink);
                SaveCustomTemplates();
            }

            var deepLinkProcessor = Caliburn.Micro.IoC.Get<DeepLinkProcessor>();

            if (deepLinkProcessor != null)
            {
                // new Uri throws UriFormatException if the combined text is not a valid URI, which
                // would happen before either toast.
                var uri = $"com.sydenor://{template}";

                // A false result from the processor is reported as an error toast that shows the
                // full URI.
                if (!deepLinkProcessor.ProcessDeepLink(new Uri(uri), false))
                {
                    new Toast($"Failed to process deeplink {uri}", Common.Styles.ToastStyle.Error).Show(null, true);
                }
            }
            else
            {
                new Toast("Deeplink processor unavailable!", Common.Styles.ToastStyle.Error).Show(null, true);
            }

            // The panel closes after every attempt, whether or not the deep link succeeded.
            Root.RemoveFromHierarchy();
        }

        /// <summary>
        /// Writes the same name\text pairs, joined by commas, that the constructor parses.
        /// </summary>
        private void SaveCustomTemplates()
        {
            SetPrefValue("CustomTemplates", string.Join(",", this.customTemplates.Select(kv => kv.Key + "\\" + kv.Value)));
        }

        /// <summary>
        /// Returns the default only when the key is absent; a stored empty string is returned as it
        /// is, which the category restore depends on.
        /// </summary>
        public string GetPrefValue(string key, string defaultValue)
        {
            if (!PlayerPrefs.HasKey(DebugBarPrefsPrefix + key))
            {
                return defaultValue;
            }

            return PlayerPrefs.GetString(DebugBarPrefsPrefix + key);
        }

        public void SetPrefValue(string key, string value)
        {
            PlayerPrefs.SetString(DebugBarPrefsPrefix + key, value);
        }
    }
}
