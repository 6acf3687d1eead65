using System;
using System.Collections;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Contains a indexable collection of AsnObjectBase derived ASN.1 objects.
	/// </summary>
	public class AsnObjectCollection
	{
		/// <summary>
		/// Retrieves the AsnObjectBase derived ASN.1 objects at the specified index.
		/// </summary>
		public AsnObjectBase this[int index] {
			get { 
				// An out-of-range index throws IndexOutOfRangeException rather than ArrayList's
				// ArgumentOutOfRangeException.
				if(index > -1 && index < _objects.Count)
					return (AsnObjectBase) _objects[index];
				else
					throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// This is an untyped list; Add accepts only AsnObjectBase, which keeps the cast in the
		/// indexer valid.
		/// </summary>
		ArrayList _objects = new ArrayList();

		/// <summary>
		/// Adds an AsnObjectBase derived ASN.1 object to the collection.
		/// </summary>
		/// <param name="asnobject">AsnObjectBase derived ASN.1 object to add.</param>
		public void Add(AsnObjectBase asnobject) {
			_objects.Add(asnobject);
		}
		/// <summary>
		/// Removes all AsnObjectBase derived ASN.1 objects from the collection.
		/// </summary>
		public void Clear() {
			_objects.Clear();
		}
		/// <summary>
		/// Copies the AsnObjectBase derived ASN.1 objects to an array starting at the specified index.
		/// </summary>
		/// <param name="array">Array into which the AsnObjectBase derived ASN.1 objects will be copied.</param>
		/// <param name="index">Index into the array at where to start copying.</param>
		public void CopyTo(Array array, int index) {
			_objects.CopyTo(array,index);
		}
		/// <summary>
		/// Returns an enumerator for the collection.
		/// </summary>
		/// <returns>Returns a IEnumerator interface.</returns>
		public IEnumerator GetEnumerator() {
			return _objects.GetEnumerator();
		}
		/// <summary>
		/// Removes an AsnObjectBase derived ASN.1 object from the collection.
		/// </summary>
		/// <param name="asnobject">AsnObjectBase derived ASN.1 object to remove.</param>
		public void Remove(AsnObjectBase asnobject) {
			// ArrayList.Remove drops only the first matching entry and does nothing when the
			// object is absent.
			_objects.Remove(asnobject);
		}
		/// <summary>
		/// Removes the AsnObjectBase derived ASN.1 object at the specified index.
		/// </summary>
		/// <param name="index">Index of AsnObjectBase derives ASN.1 object to remove.</param>
		public void Remove(int index) {
			if(index > -1 && index < _objects.Count) {
				_objects.RemoveAt(index);
			} else {
				throw new IndexOutOfRangeException();
			}
		}
		/// <summary>
		/// Retrieves the number of AsnObjectBase derived ASN.1 objects in the collection.
		/// </summary>
		public int Count {
			get { return _objects.Count; }
		}
		/// <summary>
		/// Returns true if the collection is synchronized (thread-safe).
		/// </summary>
		public bool IsSynchronized {
			// A plain ArrayList reports false here, so callers sharing the collection must lock
			// SyncRoot themselves.
			get { return _objects.IsSynchronized; }
		}
		/// <summary>
		/// Retrieves an object that can be used to synchronize access to the collection.
		/// </summary>
		public object SyncRoot {
			get { return _objects.SyncRoot; }
		}
	}
}
