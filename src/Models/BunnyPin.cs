/*
 * Defines the BunnyPin record that sqlite-net maps to a table, with an auto-incremented integer
 * key plus text, count and coordinate columns.
 */
using SQLite;

namespace TelveNia.Models
{
  public class BunnyPin
  {
    /// <summary>
    /// SQLite assigns this key on insert, so new rows leave Id at 0.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public decimal Marker { get; set; }
    public string Day { get; set; }
    public string Time { get; set; }
    public string Location { get; set; }
    public long BasketsDeliveredLow { get; set; }
    public long BasketsDeliveredHigh { get; set; }
    public long CarrotsEatenLow { get; set; }
    public long CarrotsEatenHigh { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
  }
}
