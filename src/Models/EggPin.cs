namespace TelveNia.Models
{
  public class EggPin
  {
    /// <summary>
    /// The BunnyPin marker this egg belongs to; TrackerDatabase compares it against a marker.
    /// </summary>
    public decimal BunnyPinMarker { get; set; }
  }
}
