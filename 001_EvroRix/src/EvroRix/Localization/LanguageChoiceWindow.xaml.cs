/*
 * Modal dialog that offers the active languages from Language.GetLanguageList and exposes the
 * combo-box choice as SelectedLanguage. The languages are loaded once in the constructor and bound
 * through a DataContext set to the window itself. OK sets DialogResult to true, which Language.Ask
 * requires before reading the choice; Cancel closes without it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using language.LanguageService;

namespace EvroRix.Localization
{
    /// <summary>
    /// Логика взаимодействия для LanguageChoiceWindow.xaml
    /// </summary>
    public partial class LanguageChoiceWindow : System.Windows.Window
    {
        public ObservableCollection<language.LanguageService.Language> LanguageList { get; set; } = new ObservableCollection<language.LanguageService.Language>();
        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public language.LanguageService.Language SelectedLanguage { get { return (language.LanguageService.Language)LanguageComboBox.SelectedItem; } }

        public LanguageChoiceWindow()
        {
            InitializeComponent();

            foreach (language.LanguageService.Language lang in EvroRix.Localization.Language.GetLanguageList()) LanguageList.Add(lang);

            this.DataContext = this;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // Switches only this window's composition target to software rendering.
            var hwndSource = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            if (hwndSource != null)
                hwndSource.CompositionTarget.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;

            base.OnSourceInitialized(e);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        internal void PreselectLanguage(Guid id)
        {
            // An empty id means no saved choice, so nothing is preselected.
            if (id == Guid.Empty) return;

            foreach (language.LanguageService.Language lang in LanguageList)
            {
                if (lang.Id != id) continue;

                // Selects the matching instance from LanguageList; an id that is not in the active
                // list leaves the selection unchanged.
                LanguageComboBox.SelectedItem = lang;
                return;
            }
        }
    }
}
