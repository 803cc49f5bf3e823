/*
 * Change-notification contracts: delegates and interfaces for collection changes,
 * property-changing events and adding new items, with the kinds of collection change listed in
 * NotifyCollectionChangedAction.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace Newtonsoft.Json.ObservableSupport {

	public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);

	public interface INotifyCollectionChanged {
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}

	public interface INotifyPropertyChanging {
		event PropertyChangingEventHandler PropertyChanging;
	}

	public enum NotifyCollectionChangedAction {
		Add = 0,
		Remove = 1,
		Replace = 2,
		Move = 3,
		Reset = 4
	}

	public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

	public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
