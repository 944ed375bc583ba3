/*
 * Shows a popup with a number and a button that copies that number to the clipboard. After a copy,
 * the button switches to a "Copied!" text and an arrow cursor, and a one-shot DispatcherTimer
 * restores the normal text and hand cursor 1.5 seconds later. The cursor also acts as the state
 * flag: while it is the arrow, further copy clicks are ignored. The timer handler is attached on
 * activation and is stopped and detached on deactivation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using Clipboard = System.Windows.Clipboard;
using DispatcherTimer = System.Windows.Threading.DispatcherTimer;

namespace LorbeRel.DiagnosticsTool.UI
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class ReportSentPopupView : Window
    {
        public ReportSentPopupView()
        {
            InitializeComponent();
        }
    }

    public class ReportSentPopupViewModel : Screen
    {
        public int TicketNumber
        {
            get => _ticketNumber;
            // Set raises PropertyChanged only when the new value differs from the stored one.
            set => Set(ref _ticketNumber, value);
        }

        public string CopyButtonText
        {
            get => _copyButtonText;
            set => Set(ref _copyButtonText, value);
        }

        public Cursor CopyButtonCursor
        {
            get => _copyButtonCursor;
            set => Set(ref _copyButtonCursor, value);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            DisplayName = "Sent!";
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Removing before adding keeps exactly one subscription if the screen is activated
            // more than once; otherwise each tick would run the handler twice.
            _timer.Tick       -= TimerElapsed;
            _timer.Tick       += TimerElapsed;
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Stopping and detaching here means no pending tick runs against a deactivated screen.
            _timer.Stop();
            _timer.Tick -= TimerElapsed;
            await base.OnDeactivateAsync(close, cancellationToken);
        }

        public void CopyToClipboard()
        {
            // An arrow cursor means the copied message is still showing. A click within the 1.5
            // seconds returns here, so the timer is not restarted and the clipboard is not
            // rewritten.
            if (ReferenceEquals(CopyButtonCursor, Cursors.Arrow))
            {
                return;
            }

            // A click at 0 s shows "Copied!" until the tick at 1.5 s. The tick runs on the UI
            // thread, so it cannot interrupt this method partway through.
            _timer.Start();
            Clipboard.SetDataObject(TicketNumber.ToString());
            UpdateCopyText(CopiedText, Cursors.Arrow);
        }

        public async Task Close()
        {
            await TryCloseAsync(true);
        }

        private void TimerElapsed(object sender, EventArgs e)
        {
            UpdateCopyText(CopyTicketText, Cursors.Hand);
            // Stopping inside the handler makes the timer fire only once per copy.
            _timer.Stop();
        }

        private void UpdateCopyText(string text, Cursor cursor)
        {
            CopyButtonText   = text;
            CopyButtonCursor = cursor;
        }

        private const    string     CopyTicketText               = "Click to copy to clipboard";
        private const    string     CopiedText                   = "Copied!";
        private static readonly TimeSpan _copiedMessageShowDuration = TimeSpan.FromSeconds(1.5);

        /// <summary>
        /// DispatcherTimer raises Tick on the dispatcher thread, so the handler can set bound
        /// properties directly.
        /// </summary>
        private readonly DispatcherTimer _timer = new()
        {
            Interval = _copiedMessageShowDuration,
        };

        private int    _ticketNumber;
        /// <summary>
        /// These starting values match the resting state that TimerElapsed restores.
        /// </summary>
        private string _copyButtonText = CopyTicketText;
        private Cursor _copyButtonCursor = Cursors.Hand;
    }
}
