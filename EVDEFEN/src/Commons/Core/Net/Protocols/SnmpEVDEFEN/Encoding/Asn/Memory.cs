/*
 * Static byte and char helpers. Compare checks whether all of a token array, from an offset,
 * appears at a given offset of another array. Search slides that check forward one index at a time
 * and returns the first matching offset or -1. Copy wraps Array.Copy. Each char overload repeats
 * its byte twin line for line, and the private constructor keeps the class from being
 * instantiated.
 */
using System;
using System.Text;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn {
  public class Memory {
    private Memory() {}
    /// <summary>
    /// True only when every element of b from boffset equals a at the matching offset; false if
    /// either offset is at or past its array's end, so an empty b never matches, or if b has more
    /// elements left than a.
    /// </summary>
    public static bool Compare(byte[] a,int aoffset,byte[] b,int boffset) {
      bool result=false;
      if(aoffset<a.Length && boffset<b.Length && // buffers must have elements in that positions
          b.Length-boffset<=a.Length-aoffset) { // b elements (from boffset) must be less or equal than a elements (from aoffset)
        int indexofa=aoffset;
        int indexofb=boffset;
        result=true;
        // Setting result to false ends the loop at the first mismatch.
        for(indexofb=boffset;result && indexofb<b.Length;indexofb++) {
          if(a[indexofa]!=b[indexofb])
            result=false;
          indexofa++;
        }
      }
      return result;
    }
    public static bool Compare(char[] a,int aoffset,char[] b,int boffset) {
      bool result=false;
      if(aoffset<a.Length && boffset<b.Length && // buffers must have elements in that positions
          b.Length-boffset<=a.Length-aoffset) { // b elements (from boffset) must be less or equal than a elements (from aoffset)
        int indexofa=aoffset;
        int indexofb=boffset;
        result=true;
        for(indexofb=boffset;result && indexofb<b.Length;indexofb++) {
          if(a[indexofa]!=b[indexofb])
            result=false;
          indexofa++;
        }
      }
      return result;
    }
    /// <summary>
    /// Zero or negative lengths return without calling Array.Copy, so callers need not check for
    /// empty moves.
    /// </summary>
    public static void Copy(byte[] source,int sourceindex,byte[] destination,int destinationindex,int length) {
      if(length>0)
        Array.Copy(source,sourceindex,destination,destinationindex,length);
    }
    public static void Copy(char[] source,int sourceindex,char[] destination,int destinationindex,int length) {
      if(length>0)
        Array.Copy(source,sourceindex,destination,destinationindex,length);
    }
    public static int Search(byte[] buffer,byte[] token) {
      return Search(buffer,buffer.Length,0,token);
    }
    public static int Search(char[] buffer,char[] token) {
      return Search(buffer,buffer.Length,0,token);
    }
    public static int Search(byte[] buffer,int size,byte[] token) {
      return Search(buffer,size,0,token);
    }
    public static int Search(char[] buffer,int size,char[] token) {
      return Search(buffer,size,0,token);
    }
    /// <summary>
    /// Only the first size elements count, so callers can pass arrays with spare capacity; the loop
    /// ends once the token no longer fits. E.g. buffer "abcab", size 5, token "ab", start 1:
    /// indexes 1 and 2 fail and index 3 is returned. An empty token gives -1.
    /// </summary>
    public static int Search(byte[] buffer,int size,int startposition,byte[] token) {
      int indexbuffer=startposition;
      bool found=false;
      while(!found && indexbuffer<size && indexbuffer+token.Length<=size) {
        if(Compare(buffer,indexbuffer,token,0))
          found=true;
        else
          indexbuffer++;
      }
      if(!found)
        return -1;
      return indexbuffer;
    }
    /// <summary>
    /// Same scan as the byte version, applied to chars.
    /// </summary>
    public static int Search(char[] buffer,int size,int startposition,char[] token) {
      int indexbuffer=startposition;
      bool found=false;
      while(!found && indexbuffer<size && indexbuffer+token.Length<=size) {
        if(Compare(buffer,indexbuffer,token,0))
          found=true;
        else
          indexbuffer++;
      }
      if(!found)
        return -1;
      return indexbuffer;
    }
  }
}
