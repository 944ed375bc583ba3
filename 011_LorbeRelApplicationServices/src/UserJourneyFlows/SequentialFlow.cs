/*
 * Tracks whether named events arrive in the order given by a questionnaire's fulfilment sequence.
 * Positions map to event names, and each matched position is recorded with a UTC timestamp. An
 * event outside the expected next step counts as a misfire once progress has started. When
 * misfires reach ToleranceMargin, progress restarts from the beginning.
 */
using LorbeRel.Core.Models.UserJourney;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.Services.UserJourneyFlows;

public abstract class SequentialFlow
{
    /// <summary>
    /// Holds the positions matched so far. Its Count doubles as the last matched position, so
    /// positions must run 1, 2, 3 with no gaps.
    /// </summary>
    private readonly SortedDictionary<int, DateTime> _currentFlowSequenceFulfilment = new();

    public int MisfireCount { get; private set; }

    public abstract SortedDictionary<int, string> CurrentFlowSequence { get; set; }

    public abstract int? ToleranceMargin { get; protected set; }

    protected void PopulateSequence(Questionnaire questionnaire)
    {
        // Both collections are cleared so a new questionnaire starts with no progress. Duplicate
        // EventPosition values make Add throw.
        CurrentFlowSequence.Clear();
        _currentFlowSequenceFulfilment.Clear();
        foreach (var sequenceEvent in questionnaire.FulfilmentSequence.OrderBy(x => x.EventPosition))
        {
            CurrentFlowSequence.Add(sequenceEvent.EventPosition, sequenceEvent.EventName);
        }
    }

    /// <summary>
    /// An empty sequence counts as fulfilled at once (0 == 0).
    /// </summary>
    public bool SequenceFulfilled()
        => _currentFlowSequenceFulfilment.Count == CurrentFlowSequence.Count;

    /// <summary>
    /// Notifies that <paramref name="eventName"/> has occurred, in order to validate the sequence.
    /// After the last event is notified, <see cref="SequenceFulfilled"/> returns true.
    /// If <paramref name="eventName"/> does not fit the sequence, the <see cref="MisfireCount"/> is increased.
    /// </summary>
    /// <param name="eventName">Identifier for the event that has occurred.</param>
    protected bool EvaluateSequenceFulfilment(string eventName)
    {
        // Once fulfilled, every later event returns true and zeroes misfires. Progress is only
        // cleared by PopulateSequence or a tolerance reset.
        if (SequenceFulfilled())
        {
            MisfireCount = 0;
            return true;
        }

        var eventOccurredInFlow = CurrentFlowSequence.ContainsValue(eventName);

        // Unknown events before the first match are ignored rather than counted, so stray events
        // cannot build up misfires early.
        if (!eventOccurredInFlow && _currentFlowSequenceFulfilment.Count is not 0)
        {
            HandleMisfire();
            return false;
        }
        if (!eventOccurredInFlow && _currentFlowSequenceFulfilment.Count is 0)
        {
            return false;
        }

        // The item must carry this name and sit exactly one past the matched count. For example,
        // with {1:"A", 2:"B"}, "A" matches key 1 at count 0 and "B" matches key 2 at count 1,
        // which fulfils the sequence. A repeated "A" at count 1 finds nothing.
        var nextSequenceItem = CurrentFlowSequence.FirstOrDefault(x =>
            (x.Value == eventName) &&
            (x.Key - _currentFlowSequenceFulfilment.Count == 1));

        // No match yields the default pair (0, null), which this test rejects.
        if (nextSequenceItem.Key is not 0 && !string.IsNullOrWhiteSpace(nextSequenceItem.Value))
        {
            _currentFlowSequenceFulfilment.Add(nextSequenceItem.Key, DateTime.UtcNow);
            return SequenceFulfilled();
        }
        // A known event arriving out of order before any progress, such as "B" first, is ignored
        // without a misfire.
        if (_currentFlowSequenceFulfilment.Count is 0)
        {
            return false;
        }

        HandleMisfire();
        return false;
    }

    private void HandleMisfire()
    {
        MisfireCount++;
        // A null ToleranceMargin makes this comparison false, so misfires then never reset
        // progress.
        if (MisfireCount >= ToleranceMargin)
        {
            _currentFlowSequenceFulfilment.Clear();
            MisfireCount = 0;
        }
    }
}
