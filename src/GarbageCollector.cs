using System.Collections.Generic;

/// <summary>
/// Counts live objects per class name; finalizers deregister from their own thread, hence the lock.
/// </summary>
public class GarbageCollector {
  public IDictionary<string, int> objectCounts = new Dictionary<string, int>();

  public void RegisterNewObject(string className) {
    lock (objectCounts) {
      objectCounts.TryGetValue(className, out int count);
      objectCounts[className] = count + 1;
    }
  }

  public void DeregisterObject(string className) {
    lock (objectCounts) {
      objectCounts.TryGetValue(className, out int count);
      objectCounts[className] = count - 1;
    }
  }
}
