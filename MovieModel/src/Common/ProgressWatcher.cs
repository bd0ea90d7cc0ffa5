/*
 * Holds a total, a completed count and a status text for a long task; setting Total or Completed
 * raises ProgressUpdated and setting Text raises TextUpdated, even when the value does not change.
 */
using System;

namespace MovieModel.Common {
public class ProgressWatcher {
	public event EventHandler<EventArgs> TextUpdated;
	public event EventHandler<EventArgs> ProgressUpdated;
	private int _total;
	public int Total {
		get {
			return _total;
		}
		set {
			_total = value;
			if (ProgressUpdated != null) ProgressUpdated(this, EventArgs.Empty);
		}
	}
	private int _done;
	public int Completed {
		get {
			return _done;
		}
		set {
			_done = value;
			if (ProgressUpdated != null) ProgressUpdated(this, EventArgs.Empty);
		}
	}
	private string _currentText;
	public string Text {
		get {
			return _currentText;
		}
		set {
			_currentText = value;
			if (TextUpdated != null) TextUpdated(this, EventArgs.Empty);
		}
	}
}
}
