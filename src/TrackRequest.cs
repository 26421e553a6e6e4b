/*
 * Input for TrackRepository.Load; leaving EndDate at DateTime.MinValue asks for a one-day range.
 */
using System;

namespace Manager.Model
{
    public class TrackRequest
    {
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }

        public string Device { get; set; }
    }
}
