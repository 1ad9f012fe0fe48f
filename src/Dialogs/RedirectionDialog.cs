/*
 * Lets the user pick a redirection target: an employee, a workplace or both, each with its own
 * combo, plus an optional comment block. The caller's lists fill the combos, and choosing an item
 * loads that target's processable jobs from ActionService into jobList. Ticking chkSelectJob swaps
 * in fresh lists for the whole service centre, leaving out the current employee or workplace, and
 * enables jobList. Unticking restores the caller's lists and disables jobList. EnterBtnEnabled,
 * bound through the self data context, stays false until some list has entries, and Enter closes
 * with DialogResult true.
 */
namespace ClerkLibrary.Dialogs
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using ClerkLibrary.ActionServiceReference;
    using ClerkLibrary.Common;

    using Utils;

    public partial class RedirectionDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Lists supplied by the caller; null means that kind of redirection is not offered, and
        /// the tick handlers use each one both as that flag and as the list to restore.
        /// </summary>
        private IEnumerable<EmployeeInfo> _employees;
        private IEnumerable<WorkPlace> _workplaces;

        /// <summary>
        /// Gives the service centre id for every service call and the workplace id to leave out;
        /// only the seven-argument constructor assigns it.
        /// </summary>
        private readonly PlaceInfo _currentWorkPlace;
        
        /// <summary>
        /// Passed unchanged to both job queries.
        /// </summary>
        private readonly int _customerTypeId;
        /// <summary>
        /// Employee left out of the ticked employee list.
        /// </summary>
        private readonly int _currentEmployeeId;

        public RedirectionDialog()
        {
            this.InitializeComponent();
            // Employees are handled before workplaces, and an empty fetched list returns early, so
            // the workplace combo keeps the caller's list and jobList stays disabled; for example,
            // a centre whose only active employee is the current one yields zero entries, disables
            // Enter and skips everything below.
            this.chkSelectJob.Checked += (s, e) =>
                                             {
                                                 try
                                                 {
                                                     if (this._employees != null)
                                                     {
                                                         // Fetches all employees of the current service
                                                         // centre and keeps the active ones other than the
                                                         // current employee, ordered by id; the service is
                                                         // called once, but Count applies the filter and the
                                                         // combo applies it again.
                                                         var employees = 
                                                             ActionService.Instance().GetAllEmployees(this._currentWorkPlace.ServiceCenterId)
                                                                          .Where(emp => emp.EmployeeId != _currentEmployeeId && emp.IsActive).OrderBy(emp => emp.EmployeeId);

                                                         if (employees.Count() == 0)
                                                         {
                                                             EnterBtnEnabled = false;
                                                             return;
                                                         }
                                                         else
                                                         {
                                                             comboEmployees.ItemsSource = employees;
                                                             comboEmployees.SelectedIndex = 0;
                                                             EnterBtnEnabled = true;
                                                         }
                                                     }

                                                     // Works as the employee block does, for workplaces:
                                                     // every workplace in the centre except the current
                                                     // one, ordered by id.
                                                     if (this._workplaces != null)
                                                     {
                                                         var workplaces =
                                                             ActionService.Instance().GetAllWorkplaces(this._currentWorkPlace.ServiceCenterId)
                                                                          .Where(wp => !(wp.WorkPlaceId == _currentWorkPlace.WorkPlaceId)).OrderBy(wp => wp.WorkPlaceId);

                                                         if (workplaces.Count() == 0)
                                                         {
                                                             EnterBtnEnabled = false;
                                                             return;
                                                         }
                                                         else
                                                         {
                                                             comboWorkPlaces.ItemsSource = workplaces;
                                                             comboWorkPlaces.SelectedIndex = 0;
                                                             EnterBtnEnabled = true;
                                                         }
                                                     }

                                                     // jobList is enabled only after the fetched lists
                                                     // turned out non-empty, and it takes focus so the
                                                     // user can pick a job next.
                                                     jobList.IsEnabled = true;
                                                     jobList.Focus();  
                                                 }
                                                 catch (Exception exception)
                                                 {
                                                     // Warns as the selection handlers do, and takes the tick
                                                     // back, which restores the caller's lists.
                                                     MessageBox.Show(exception.Message, Properties.Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Warning);
                                                     chkSelectJob.IsChecked = false;
                                                 }
                                             };
            // Returns the combos to the caller's lists and reselects their first entries when they
            // are non-empty; EnterBtnEnabled keeps whatever value the last tick set.
            this.chkSelectJob.Unchecked += (s, e) =>
                                               {
                                                   jobList.IsEnabled = false;

                                                   comboEmployees.ItemsSource = _employees;
                                                   if (this._employees != null &&_employees.Count() != 0)
                                                   {
                                                       comboEmployees.SelectedIndex = 0;
                                                   }

                                                   comboWorkPlaces.ItemsSource = _workplaces;
                                                   if (this._workplaces != null && _workplaces.Count() != 0)
                                                   {
                                                       comboWorkPlaces.SelectedIndex = 0;
                                                   }
                                               };
        }

        /// <summary>
        /// The title, the lists and addComment shape the view; a null employees or workPlaces list
        /// hides that block, and both null also hide the whole redirection block.
        /// </summary>
        public RedirectionDialog(string title, PlaceInfo currentWorkPlace, int customerTypeId, IEnumerable<EmployeeInfo> employees, IEnumerable<WorkPlace> workPlaces, int currentEmployeeId, bool addComment)
            : this()
        {
            this.Title = title;
            this._currentWorkPlace = currentWorkPlace;
            this._currentEmployeeId = currentEmployeeId;
            this._customerTypeId = customerTypeId;
            // Set only here, so a window built with the default constructor alone has no binding
            // source.
            this.DataContext = this;

            if (employees == null && workPlaces == null)
            {
                this.redirectionBlock.Visibility = Visibility.Collapsed;
            }

            if (employees == null)
            {
                this.employeeRedirectionBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.comboEmployees.ItemsSource = employees;
                this._employees = employees;
                // Enter is enabled when either list has at least one entry; for example, no
                // employees but two workplaces still enables it, and with both lists empty it
                // stays at its false default.
                if (employees.Count() != 0)
                {
                    EnterBtnEnabled = true;
                }
            }

            if (workPlaces == null)
            {
                this.workPlaceRedirectionBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.comboWorkPlaces.ItemsSource = workPlaces;
                this._workplaces = workPlaces;
                if (workPlaces.Count() != 0)
                {
                    EnterBtnEnabled = true;
                }
            }

            if (!addComment)
            {
                this.commentBlock.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only closes with DialogResult true; the chosen items stay in the combos and in jobList.
        /// </summary>
        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        // Создаем метод, который будет вызывать событие		
        protected void OnPropertyChanged(string propertyName)
        {
            // Получаем ссылку на событие					 											  
            // чтобы случайно его не отцепил другой поток	  
            PropertyChangedEventHandler handler = this.PropertyChanged;
            // Проверяем, есть ли на событие подписчики.	  
            if (handler != null)
            {
                // Сообщаем всем подписчикам об изменении значения							   	  
                // конкретного свойства текущего объекта		
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool _enterBtnEnabled;
        /// <summary>
        /// Raises PropertyChanged only on a real change, so repeated sets from the handlers cause
        /// no extra notifications.
        /// </summary>
        public bool EnterBtnEnabled
        {
            get
            {
                return _enterBtnEnabled;
            }
            set
            {
                if (_enterBtnEnabled == value) 
                {
                    return;
                }

                _enterBtnEnabled = value;
                this.OnPropertyChanged("EnterBtnEnabled");
            }
        }

        /// <summary>
        /// Expects sender to be a combo holding WorkPlace items; a null selection is ignored.
        /// </summary>
        private void WorkplacesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (comboBox.SelectedItem == null)
            {
                return;
            }

            int workPlaceId = ((WorkPlace)comboBox.SelectedItem).WorkPlaceId;
            try
            {
                // Only jobs with CanProcess are shown, and the filter is applied lazily; the first
                // job is selected when any remain.
                jobList.ItemsSource = ActionService.Instance().GetJobsForWorkplace(this._currentWorkPlace.ServiceCenterId, workPlaceId, this._customerTypeId).Where(j => j.CanProcess);
                if (jobList.Items.Count != 0)
                {
                    jobList.SelectedIndex = 0;
                }
            }
            catch (Exception exception)
            {
                // The message reads as the error text followed by a dot, then the next-workplace
                // prompt and a final dot on a new line; the job list is then emptied so no jobs
                // from the previous choice stay selectable.
                MessageBox.Show(
                    string.Format("{0}.{1}{2}.", exception.Message, Environment.NewLine, Properties.Resources.SelectNextWPMsg),
                    Properties.Resources.AttentionMsg,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                jobList.ItemsSource = null;
            }
        }

        /// <summary>
        /// Works as the workplace handler does, but queries jobs by employee id and shows the
        /// next-employee prompt on failure.
        /// </summary>
        private void EmployeesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (comboBox.SelectedItem == null)
            {
                return;
            }

            int employeeId = ((EmployeeInfo)comboBox.SelectedItem).EmployeeId;
            try
            {
                jobList.ItemsSource = ActionService.Instance().GetJobsForEmployee(this._currentWorkPlace.ServiceCenterId, employeeId, this._customerTypeId).Where(j => j.CanProcess);
                if (jobList.Items.Count != 0)
                {
                    jobList.SelectedIndex = 0;
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(
                    string.Format("{0}.{1}{2}.", exception.Message, Environment.NewLine, Properties.Resources.SelectNextEmpMsg),
                    Properties.Resources.AttentionMsg,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                jobList.ItemsSource = null;
            }
        }
    }
}
