/*
 * Holds the text of a search box and whether the search is open, and turns typing and keyboard
 * navigation into published messages. Each change of SearchValue, typed or cleared, publishes a
 * SearchValueChangedMessage on the UI thread. When the text has non-whitespace content it also
 * publishes a SearchHappened event. OnTextChanged sends a raw string sender down the same path.
 * The three Select methods publish a SearchControlMessage whose three flags mark up, down or pick,
 * so listeners decide which result moves or is activated.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Search;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Search
{
    public class SearchBarViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;

        private string _searchValue;
        private bool _searchOpened;

        public SearchBarViewModel(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public bool SearchOpened
        {
            get => _searchOpened;
            set => Set(ref _searchOpened, value);
        }

        public string SearchValue
        {
            get => _searchValue;
            set
            {
                // Set returns false when the value is unchanged, so assigning the same text again
                // publishes nothing; the task is discarded so the setter stays synchronous.
                if (Set(ref _searchValue, value))
                {
                    SearchValueChanged(value).SafeDiscard();
                }
            }
        }

        public async Task SelectUpperItem()
        {
            // The flags are (up, down, pick); in each of the three Select methods exactly one of
            // them is true.
            await _eventFacade.PublishOnUIThreadAsync(new SearchControlMessage(true, false, false), nameof(SelectUpperItem));
        }

        public async Task SelectLowerItem()
        {
            await _eventFacade.PublishOnUIThreadAsync(new SearchControlMessage(false, true, false), nameof(SelectLowerItem));
        }

        public async Task SelectSelectedItem()
        {
            await _eventFacade.PublishOnUIThreadAsync(new SearchControlMessage(false, false, true), nameof(SelectSelectedItem));
        }

        public void ClearSearch()
        {
            // Going through the property rather than the field makes clearing publish a change
            // message with an empty value, while the whitespace check keeps it from raising
            // SearchHappened.
            SearchValue = "";
        }

        public async Task OnTextChanged(object sender)
        {
            // Any sender that is not a string is ignored.
            if (sender is string searchValue)
            {
                await SearchValueChanged(searchValue);
            }
        }

        private async Task SearchValueChanged(string searchValue)
        {
            await _eventFacade.PublishOnUIThreadAsync(new SearchValueChangedMessage(searchValue), nameof(SearchValueChanged));

            // The change message goes out first and for every value, including empty text; only
            // non-blank text is also reported as a search.
            if (!searchValue.IsNullOrWhiteSpace())
            {
                await _eventFacade.Publish(new SearchHappened(searchValue));
            }
        }

        public void Handle(LogoutClickedMessage message)
        {
            // Clears the search text on logout, which also publishes the empty-value change
            // message.
            ClearSearch();
        }
    }
}
