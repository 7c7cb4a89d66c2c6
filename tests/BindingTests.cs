using System.Collections.Generic;
using Gravity.DataBinding;
using Xunit;

namespace IxvoVia.Tests
{
    public class BindingTests
    {
        class Item : BindableObject
        {
            string name;
            public string Name { get { return name; } set { SetProperty(ref name, value); } }
        }

        class Screen : BindableObject
        {
            public ObservableList<Item> Items { get; } = new ObservableList<Item>();
        }

        class Label
        {
            public string text;
        }

        [Fact]
        public void APropertyChangeReachesTheTargetThroughADottedPathWithAnIndex()
        {
            var screen = new Screen();
            screen.Items.Add(new Item { Name = "a" });
            screen.Items.Add(new Item { Name = "b" });
            // The binding path starts with the name given here, so the source must be registered
            // under it before Bind.
            BindingManager.Instance.AddSource(screen, "TestScreen");
            var label = new Label();
            var binding = new Binding("TestScreen.Items[1].Name", label, "text");
            binding.Bind(BindingManager.Instance);
            Assert.Equal("b", label.text);

            // The label follows the bound property, not only the value read at Bind.
            screen.Items[1].Name = "renamed";
            Assert.Equal("renamed", label.text);
            // The insert moves "a" to index 1, so the binding follows the index and not the item
            // it first found.
            screen.Items.Insert(0, new Item { Name = "first" });
            Assert.Equal("a", label.text);
            // BindingManager.Instance is shared by every test, so the screen is removed again
            // here.
            BindingManager.Instance.RemoveSource(screen);
        }

        [Fact]
        public void ACommandRunsOnlyWhileItCanExecute()
        {
            int runs = 0;
            bool open = true;
            var command = new RelayCommand(() => runs++, () => open);
            command.Execute();
            open = false;
            command.Execute();
            Assert.Equal(1, runs);

            var typed = new RelayCommand<int>(n => runs += n, n => n > 0);
            // This command takes its argument as a string and converts it: "5" passes the check
            // and adds 5, and "-1" fails it, so runs goes from 1 to 6.
            typed.Execute("5");
            typed.Execute("-1");
            Assert.Equal(6, runs);
        }

        [Fact]
        public void AListRaisesItsChangeOnAddRemoveAndClear()
        {
            var list = new ObservableList<int>();
            var seen = new List<NotifyCollectionChangedAction>();
            list.CollectionChanged += (sender, args) => seen.Add(args.Action);
            list.Add(1);
            list.Add(2);
            list.Remove(1);
            // Clear raises one Reset, not a Remove for each item.
            list.Clear();
            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Reset }, seen);
        }
    }
}
