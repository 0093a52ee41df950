/*
 * Deep-copies an object by writing it with DataContractSerializer into a memory stream and reading
 * it back; PreserveObjectReferences keeps shared references and cycles, and the item limit is
 * lifted.
 */
using UnityEngine;

public class Common
{
    // Deep clone
    public static T DeepClone<T>(T obj)
    {
        using (var ms = new System.IO.MemoryStream())
        {
            var settings = new System.Runtime.Serialization.DataContractSerializerSettings { MaxItemsInObjectGraph = int.MaxValue, PreserveObjectReferences = true };
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T), settings);
            serializer.WriteObject(ms, obj);
            ms.Position = 0;

            return (T)serializer.ReadObject(ms);
        }
    }
}
