/*
 * Keeps a name-keyed table of AGp_Bus objects. add_bus creates one bus per name, get_bus and
 * set_volume look buses up by name, and getAllBusses exposes the live value collection. Failures
 * are returned as error codes.
 */
using UnityEngine;
using System.Collections;

public class AGp_BusPool  {
  private Hashtable bus_pool_ = new Hashtable();

  public enum error {
      ok,
      source_null,
      no_source,
      no_bus,
      bus_already_added
  };    

  public AGp_BusPool ()
  {
  }

  public error add_bus (string bus_name)
  {
    // A Hashtable indexer yields null for an absent key, so a non-null result means the name is
    // already taken.
    AGp_Bus bus = (AGp_Bus) bus_pool_[bus_name];
    if (bus !=  null){
      return error.bus_already_added;
    }

    bus = new AGp_Bus(bus_name); 

    bus_pool_.Add(bus_name, bus);

    return error.ok;
  }

  public AGp_Bus get_bus (string bus_name)
  {
    return (AGp_Bus) bus_pool_[bus_name];
  }

  public error set_volume (string bus_name, AGp_Bus.GainType gainType, float volume)
  {
    AGp_Bus bus = (AGp_Bus) bus_pool_[bus_name];
    if (bus == null) {
      return error.no_bus;
    }
    bus.setBusVolume(gainType, volume);

    return error.ok;
  }

  public ICollection getAllBusses()
  {
    return bus_pool_.Values;
  }

}
