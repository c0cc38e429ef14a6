/*
 * Opens every concrete visual element in the UI namespace of the app's assembly on the main looper
 * and collects every failure into one list, so a single assertion reports all broken pages at
 * once. Failures come from three sources: Xamarin.Forms log messages caught by a listener,
 * explicit checks (a page or layout with no logical children, or a null ViewModel property), and
 * exceptions thrown while building an element or its list rows. A context user, channel and video
 * are set before any page is created, so every page opens with them in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using ElroTra.Mobile.Client;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Data.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ElroTra.Tests
{
    /// <summary>
    /// Every page and view of the app opens as NavigationHelper and the screens open it: its XAML or code-built
    /// layout loaded, its view model bound, its list rows built and every binding path found.
    /// </summary>
    public class PagesTests
    {
        [Fact]
        public async Task EveryPageAndViewOpens()
        {
            // CreateTempSubdirectory makes a new, empty directory for each run, so files left by
            // an earlier run are not picked up.
            Environment.SetEnvironmentVariable("ELROTRA_DEVICE_DIR", Directory.CreateTempSubdirectory("elrotra-pages").FullName);
            Forms.Init(new Activity(), null);
            var problems = new List<string>();
            // The list is locked because log callbacks may arrive on another thread while the loop
            // below adds to the same list.
            var listener = new DelegateLogListener((category, message) => { lock (problems) { problems.Add(category + ": " + message); } });
            Log.Listeners.Add(listener);
            MainLooper.Run(() => new App());
            await App.Instance.ChangeContextUser(new User { Id = Guid.NewGuid(), Email = "creator@example.com" });
            await App.Instance.ChangeContextChannel(new Channel { Id = Guid.NewGuid(), YouTubeId = "UCpages", Title = "Channel" });
            App.Instance.ChangeContextVideo(new Video { Id = Guid.NewGuid(), YouTubeId = "vpages", Title = "Video" });

            // Only non-abstract, closed types derived from VisualElement in BlankPage's namespace
            // are kept; a type with open generic parameters could not be constructed.
            var types = typeof(App).Assembly.GetTypes().Where(t => t.Namespace == typeof(BlankPage).Namespace && !t.IsAbstract && !t.ContainsGenericParameters && typeof(VisualElement).IsAssignableFrom(t)).ToList();
            // Removes any type that another candidate derives from directly. For example, if B
            // derives from A and both are listed, A is dropped, so the shared base is opened
            // through B. Only the direct BaseType is compared.
            types.RemoveAll(t => types.Any(d => d.BaseType == t));
            MainLooper.Run(() =>
            {
                foreach (var type in types)
                {
                    try
                    {
                        // Takes the constructor with the fewest parameters, so the least filler
                        // input is needed.
                        var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                        // Parameterless pages are created through NavigationHelper.GetPage<T>, the
                        // same route the app uses. Every other element is built directly with
                        // filler arguments: "Title" for a string, an empty ContentView for a View,
                        // and Activator.CreateInstance for anything else. If that last call
                        // throws, the failure ends up in the catch below.
                        var element = ctor.GetParameters().Length == 0 && typeof(Page).IsAssignableFrom(type)
                            ? typeof(NavigationHelper).GetMethod(nameof(NavigationHelper.GetPage)).MakeGenericMethod(type).Invoke(null, new object[] { false, false })
                            : ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType == typeof(string) ? "Title" : p.ParameterType == typeof(View) ? new ContentView() : Activator.CreateInstance(p.ParameterType)).ToArray());
                        // A page or layout with no logical children has had neither XAML nor
                        // code-built content attached.
                        if ((element is Page || element is Layout) && !((IElementController)element).LogicalChildren.Any())
                        {
                            problems.Add(type.Name + ": nothing loaded");
                        }
                        // Only types with a public property named ViewModel are checked; types
                        // without one pass this step.
                        if (type.GetProperties().Any(p => p.Name == "ViewModel" && p.GetValue(element) == null))
                        {
                            problems.Add(type.Name + ": no view model");
                        }
                        OpenRows((Element)element);
                    }
                    catch (Exception ex)
                    {
                        // GetBaseException unwraps the TargetInvocationException from the
                        // reflective Invoke, so the message reported is the real cause.
                        problems.Add(type.Name + ": " + ex.GetBaseException().Message);
                    }
                }
            });
            // Log.Listeners is static, so the listener is removed before asserting to stop it
            // feeding later tests.
            Log.Listeners.Remove(listener);
            // Guards against the namespace filter matching almost nothing, which would let the
            // problems check pass with nothing opened.
            Assert.True(types.Count > 60);
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }

        /// <summary>
        /// Each list's row template is built for a new item of the list's item type, as the list builds its rows.
        /// </summary>
        static void OpenRows(Element element)
        {
            // The item type is the first generic argument of the ItemsSource's runtime type; for
            // example, an ObservableCollection<Video> gives Video. A null or non-generic source
            // gives null, and then no row is built.
            var itemType = element.GetType().GetProperty("ItemsSource")?.GetValue(element)?.GetType().GetGenericArguments().FirstOrDefault();
            // Binding a default item to the template's content makes Xamarin.Forms log any binding
            // path the item type lacks, and the listener records that as a problem.
            if (element.GetType().GetProperty("ItemTemplate")?.GetValue(element) is DataTemplate template && itemType != null)
            {
                ((BindableObject)template.CreateContent()).BindingContext = Activator.CreateInstance(itemType);
            }
            // Walks a ToList snapshot of the logical children, recursing until every nested list
            // inside the element has been visited.
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                OpenRows(child);
            }
        }
    }
}
