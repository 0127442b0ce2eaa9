using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NGCompositeControls;

namespace NGSolutionGlobals
{
    /// <summary>
    /// Builds editors for the parameters of a DOM group into a master-detail view: one entry for
    /// each category, with an editor for each of its parameters. A change the user makes is
    /// raised from the editor as MasterDynamicEvents.PrimaryRoutedEvent.
    /// </summary>
    public class NGDOMParser
    {
        /// <summary>
        /// The editors of the last parsed DOM, by parameter id.
        /// </summary>
        private Dictionary<string, Control> editors = new Dictionary<string, Control>();

        /// <summary>
        /// Set while UpdateUIElements fills the editors, so that is not raised as a change.
        /// </summary>
        private bool isUpdating = false;

        public NGDOMParser()
        {
        }

        /// <summary>
        /// Adds one master entry for each category group in items, with its parameters' editors
        /// as the detail. The editors of an earlier call are forgotten.
        /// </summary>
        public void DOMParser(List<DOMItem> items, ref NGMasterDetail masterDetail)
        {
            editors.Clear();

            foreach (DOMItem item in items)
            {
                ParameterGroup category = item.Item as ParameterGroup;
                if (category == null)
                {
                    continue;
                }

                StackPanel detail = new StackPanel();
                foreach (DOMItem child in category.Items)
                {
                    Parameter parameter = child.Item as Parameter;
                    if (parameter != null)
                    {
                        detail.Children.Add(CreateEditorRow(parameter));
                    }
                }
                masterDetail.AddMasterItem(category.Name, detail);
            }
        }

        /// <summary>
        /// Sets every editor to the current value its parameter has in parameters.
        /// </summary>
        public void UpdateUIElements(Dictionary<string, Parameter> parameters)
        {
            isUpdating = true;
            foreach (KeyValuePair<string, Control> editor in editors)
            {
                Parameter parameter;
                if (parameters.TryGetValue(editor.Key, out parameter))
                {
                    ComboBox comboBox = editor.Value as ComboBox;
                    if (comboBox != null)
                    {
                        comboBox.SelectedItem = parameter.CurrentValue;
                    }
                    else
                    {
                        SetText((TextBox)editor.Value, parameter.CurrentValue);
                    }
                }
            }
            isUpdating = false;
        }

        /// <summary>
        /// A label with the parameter's name and its editor: a choice list when the parameter
        /// lists its values, a text box otherwise.
        /// </summary>
        private UIElement CreateEditorRow(Parameter parameter)
        {
            string id = parameter.ID;
            Control editor;

            if (parameter.Values.Count > 0)
            {
                ComboBox comboBox = new ComboBox();
                comboBox.ItemsSource = parameter.Values;
                comboBox.SelectedItem = parameter.CurrentValue;
                comboBox.SelectionChanged += (sender, e) =>
                {
                    if (!isUpdating)
                    {
                        comboBox.RaiseEvent(new NGDynamicRoutedEventArgs(id, comboBox.SelectedItem));
                    }
                };
                editor = comboBox;
            }
            else
            {
                TextBox textBox = new TextBox();
                SetText(textBox, parameter.CurrentValue);
                textBox.LostKeyboardFocus += (sender, e) => CommitText(textBox, id);
                textBox.KeyDown += (sender, e) =>
                {
                    if (e.Key == Key.Enter)
                    {
                        CommitText(textBox, id);
                    }
                };
                editor = textBox;
            }
            editors[id] = editor;

            TextBlock label = new TextBlock();
            label.Text = parameter.Name;
            label.Width = 160;
            label.VerticalAlignment = VerticalAlignment.Center;

            DockPanel row = new DockPanel();
            row.Margin = new Thickness(0, 0, 0, 6);
            row.Children.Add(label);
            row.Children.Add(editor);
            return row;
        }

        /// <summary>
        /// Shows a value in a text box; Tag keeps it, so only a different text counts as a change.
        /// </summary>
        private static void SetText(TextBox textBox, string value)
        {
            textBox.Text = value;
            textBox.Tag = textBox.Text;
        }

        private static void CommitText(TextBox textBox, string id)
        {
            if (textBox.Text != (string)textBox.Tag)
            {
                textBox.Tag = textBox.Text;
                textBox.RaiseEvent(new NGDynamicRoutedEventArgs(id, textBox.Text));
            }
        }
    }
}
