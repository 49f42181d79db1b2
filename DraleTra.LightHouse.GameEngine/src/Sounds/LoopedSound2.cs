using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace DraleTra.LightHouse.GameEngine.Sounds
{
    /// <summary>
    /// Loops with timeline markers, not a timer: reaching the "end" marker moves the position back
    /// to the "start" marker at loopStart.
    /// </summary>
    public class LoopedSound2
    {
        private MediaElement elem;
        private TimeSpan loopStart;
        private TimeSpan loopEnd;

        public LoopedSound2(String relativeUri) : this(new Uri(relativeUri,UriKind.Relative)) { }
        public LoopedSound2(Uri uri) : this(uri, TimeSpan.Zero, TimeSpan.Zero) { }
        public LoopedSound2(String relativeUri, TimeSpan loopStart, TimeSpan loopEnd) : this(new Uri(relativeUri, UriKind.Relative),loopStart,loopEnd){}
        
        public LoopedSound2(Uri uri, TimeSpan loopStart, TimeSpan loopEnd)
        {
            this.loopStart = loopStart;
            this.loopEnd = loopEnd;

            elem = new MediaElement();
            elem.AutoPlay = false;
            // The URI must name a resource packed with the application; only GetResourceStream is
            // used here.
            elem.SetSource(Application.GetResourceStream(uri).Stream);
            elem.MediaOpened += new RoutedEventHandler(eleMediaOpened);

            
        }


        private TimelineMarker CreateMarker(string name, TimeSpan time)
        {
            return new TimelineMarker
            {
                Text = name,
                Type = name,
                Time = time
            };
        }

        public MediaElement PlaySound(double volume, double balance)
        {
            //the volume and balance property can be changed at any time, so they are set outside of this method.  This method 
            //just bars the music clip from playing multipul times at the same time

            if (elem.CurrentState != MediaElementState.Playing)
            {
                // Each start begins at zero; only the loop goes back to loopStart.
                elem.Position = TimeSpan.Zero;
                elem.Play();
            }

            return elem;
        }

        private void eleMarkerReached(object sender, TimelineMarkerRoutedEventArgs e)
        {
            if (e.Marker.Text == "end")
            {
                // Markers[0] is the "start" marker, the first one added when the media opened.
                elem.Position = elem.Markers[0].Time;
            }
        }

        private void eleMediaOpened(object sender, RoutedEventArgs e)
        {
            elem.Markers.Add(CreateMarker("start", loopStart));
            // A zero loopEnd means loop the whole clip.
            if (loopEnd == TimeSpan.Zero)
            {
                loopEnd = elem.NaturalDuration.TimeSpan;
            }
            elem.Markers.Add(CreateMarker("end", loopEnd));



            // The handler is attached after both markers exist, so it never sees an incomplete
            // marker list.
            elem.MarkerReached += new TimelineMarkerRoutedEventHandler(eleMarkerReached);
        }
    }
}
