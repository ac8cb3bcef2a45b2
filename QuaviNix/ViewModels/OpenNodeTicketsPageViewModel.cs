/*
 * Shows the stored OpenNode Lightning tickets, lets the user remove one after confirming, and
 * refreshes every ticket's status from the OpenNode service. The list is the same collection
 * object held in persistent data, so removals change the stored list too. A refresh starts one
 * request per ticket and counts outstanding replies; on the UI thread, each reply's status and
 * invoice are copied into its ticket. When the count reaches zero, the page leaves its busy state,
 * redraws the tickets and re-checks its commands. A failed refresh posts one error message per
 * round.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.Services;
using Localization.Resources;
using Xamarin.Forms;

namespace QuaviNix.ViewModels
{
    public class OpenNodeTicketsPageViewModel : ViewModelBase
    {
        /*
         * To get a new ticket into this list, it needs to be added to the persistent
         * data as well as added to this ObservableCollection
         */
        public ObservableCollection<OpenNodeLNTicket> Tickets
        {
            get => _tickets;
            private set
            {
                _tickets = value;
                OnPropertyChanged(nameof(Tickets));
            }
        }

        private IOpenNodeService OpenNode = new OpenNodeService();
        /// <summary>
        /// Read once, when the view model is constructed; if the persistent data later holds a
        /// different collection object, this list does not follow it.
        /// </summary>
        public ObservableCollection<OpenNodeLNTicket> _tickets = PersistentDataManager.Instance.PersistentData.OpenNodeTickets;

        public OpenNodeTicketsPageViewModel()
        {
        }

        // Which item was clicked on this page
        OpenNodeLNTicket _selectedTicket;
        /* When this is changed, the command needs to be notified of this change. */
        public OpenNodeLNTicket SelectedTicket
        {
            get => _selectedTicket;
            set
            {
                _selectedTicket = value;
                OnPropertyChanged(nameof(SelectedTicket));
                (RemoveTicketCommand as Command)?.ChangeCanExecute();
                (ViewTicketCommand as Command)?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Computed on each read, so bindings see a change only when UpdatePageStatus raises its
        /// notification.
        /// </summary>
        public bool ThereAreTickets { get => Tickets.Count > 0; }

        bool _IsPageBusy;
        public bool IsPageBusy
        {
            get => _IsPageBusy;
            set
            {
                _IsPageBusy = value;
                OnPropertyChanged(nameof(IsPageBusy));
            }
        }

        protected ICommand _removeTicketCommand;
        public ICommand RemoveTicketCommand
        {
            get
            {
                return _removeTicketCommand ?? (
                    _removeTicketCommand = new Command(
                        RemoveTicket, CanRemoveTicket)
                );
            }
        }

        /// <summary>
        /// The dialog resolves to true only for the remove button; clearing SelectedTicket
        /// afterwards also disables Remove and View through its setter.
        /// </summary>
        async void RemoveTicket()
        {
            if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                AppResources.Tickets_RemoveTicket,
                string.Format(AppResources.Tickets_AboutToRemoveTicket, SelectedTicket.Date.ToLocalTime().DateTime),
                AppResources.Tickets_RemoveButton,
                AppResources.Tickets_CancelButton)) 
            {
                if (Tickets.Remove(SelectedTicket))
                {
                    SelectedTicket = null;
                    UpdatePageStatus();
                }
            }
        }

        bool CanRemoveTicket()
        {
            return SelectedTicket != null;
        }

        protected ICommand _refreshTicketsDetailsCommand;
        public ICommand RefreshTicketsDetailsCommand
        {
            get
            {
                return _refreshTicketsDetailsCommand ?? (
                    _refreshTicketsDetailsCommand = new Command(
                        RefreshTickets, CanRefreshTickets)
                );
            }
        }

        bool TicketErrorShowing = false;
        int TicketsRefreshing = 0;

        void RefreshTickets() 
        {
            // first makes the refresh command's enablement re-check happen once, when the first
            // request starts; an empty list starts nothing and leaves the page as it is.
            bool first = false;
            foreach (OpenNodeLNTicket t in Tickets)
            {
                // Reset on every refresh round so that each round may report one error again.
                TicketErrorShowing = false;
                IsPageBusy = true;
                if (!first)
                {
                    first = true;
                    (RefreshTicketsDetailsCommand as Command)?.ChangeCanExecute();
                }

                var status = OpenNode.TicketInfo(t.Id);
                // Example: with three tickets the counter reaches 3 here, and the third reply to
                // arrive brings it back to 0.
                ++TicketsRefreshing;
                // The continuation may run on a worker thread, so UpdateTicket is handed to the UI
                // thread, where the loop counts the requests.
                status.ContinueWith(antecedentTask => 
                    Device.BeginInvokeOnMainThread(() => UpdateTicket(t, antecedentTask))
                );
            }
        }
        void UpdateTicket(OpenNodeLNTicket t, System.Threading.Tasks.Task<OpenNodeCreateTicketApiResponse> antecedentTask) {
            // A failed or cancelled request, or a reply without data, is reported as an error.
            if (antecedentTask.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && antecedentTask.Result.Data != null)
            {
                var ticketdata = antecedentTask.Result;
                t.Status = ticketdata.Data.Status;
                //For the moment, nothing else in the reply is interesting
                if (ticketdata.Data.LightningInvoice != null)
                {
                    t.LNPayRequest = ticketdata.Data.LightningInvoice.Payreq;
                    t.LNPayRequestExpiration = ticketdata.Data.LightningInvoice.ExpiresAt;
                }
            }
            else
            {
                // Only the first failing reply of a round sends the message, so several failures
                // give a single alert.
                lock (this)
                {
                    if (!TicketErrorShowing)
                    {
                        TicketErrorShowing = true;
                        MessagingCenter.Send(this, "RefreshOpenNodeTicketsError", AppResources.OpenNodeTickets_ErrorRefreshingTickets);
                    }
                }
            }
            lock (this)
            {
                --TicketsRefreshing;
                if (TicketsRefreshing <= 0)
                {
                    IsPageBusy = false;
                    // Reply values are written straight onto the ticket objects, so each ticket
                    // raises its own change notification for the list to redraw.
                    RedrawTickets();
                    UpdatePageStatus();
                }
            }
        }

        bool CanRefreshTickets()
        {
            // Blocks a second round while replies are still outstanding, and when there is nothing
            // to refresh.
            return !IsPageBusy && Tickets.Count > 0;
        }

        protected ICommand _viewTicketCommand;
        public ICommand ViewTicketCommand
        {
            get
            {
                return _viewTicketCommand ?? (
                    _viewTicketCommand = new Command(
                        () => {
                        }, CanViewTicket)
                );
            }
        }

        bool CanViewTicket()
        {
            return SelectedTicket != null;
        }

        void RedrawTickets()
        {
            foreach (OpenNodeLNTicket t in Tickets)
            {
                t.NotifyPropertyChanged();
            }
        }

        public void UpdatePageStatus()
        {
            // Posted to the main thread, so the notifications and CanExecute re-checks run after
            // the current handler returns.
            Device.BeginInvokeOnMainThread(() => {
                OnPropertyChanged(nameof(ThereAreTickets));
                (RefreshTicketsDetailsCommand as Command)?.ChangeCanExecute();
                (RemoveTicketCommand as Command)?.ChangeCanExecute();
                (ViewTicketCommand as Command)?.ChangeCanExecute();
            });
        }
    }
}
