/*
 * Receives tracked analytics events with named attribute values, and exposes a Priority.
 */
using System.Collections.Generic;

namespace TalsaVio.Analytics {
	public interface IAnalyticsObserver {
		int Priority { get; }
		void OnTrackEvent(string eventName, Dictionary<string, object> eventInfo);
	}
}
