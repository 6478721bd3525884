/*
 * Holds one special costume entry: costume id, coefficient, resource id, name and text. Each value
 * is bound to a same-named key in PropertyProcess and exposed only through read-only properties,
 * with no nested data or lookup tables involved.
 */
using UnityEngine;
using UU;

namespace MUSelectPerformanceJWData
{
  public class EventSpecialData : JWData
  {
    private int _costumeId;
    private int _coefficient;
    private string _resourceId;
    private string _name;
    private string _spText;


    public int costumeId { get { return _costumeId; } }
    public int coefficient { get { return _coefficient; } }
    public string resourceId { get { return _resourceId; } }
    public string name { get { return _name; } }
    public string spText { get { return _spText; } }

    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
    {
      proc.Property("costumeId", ref _costumeId);
      proc.Property("coefficient", ref _coefficient);
      proc.Property("resourceId", ref _resourceId);
      proc.Property("name", ref _name);
      proc.Property("spText", ref _spText);
    }
  }
}
