/*
 * Event client contract whose methods all return void. The two fetch calls deliver their outcome
 * only through a callback, which carries a ResponseStatus together with one event or a list.
 * IncrementEvent takes no callback, so a caller gets no completion signal.
 */
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// DataSource chooses between a cache-or-network read and a network-only read. stepsToIncrement
    /// is unsigned, so it cannot be negative, though zero is allowed by the type.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches the event for the current player.
        /// </summary>
        /// <param name="source">Where to fetch the event from.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback with fetched event.</param>
        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Fetchs all events for the current player.
        /// </summary>
        /// <param name="source">Where to fetch the events from.</param>
        /// <param name="callback">Callback with all fetched events.</param>
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Asynchronously increments the specified event.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
