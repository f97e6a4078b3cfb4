/*
 * Holds the result of a finished ad: whether the call to action was clicked, whether the view
 * completed, and the time watched.
 */
using UnityEngine;
using System;
 public class AdFinishedEventArgs : EventArgs
 {
     public bool WasCallToActionClicked { get; set; }
     public bool IsCompletedView { get; set; }
     public double TimeWatched { get; set; }
 }
