/*
 * Keeps a growable byte array with a separate count of valid bytes (_datasize) and one cursor
 * (_position) shared by reads and writes. Writes grow storage through ResizeIfNeeded in whole
 * blocks of AllocationBlockSize and move the cursor forward, lengthening the data when they pass
 * its end. Reads move the same cursor, so after writing, callers must Reset or set Position before
 * reading back. Copy, Cut and Search use absolute indexes and ignore the cursor, except that Cut
 * pulls the cursor back when the data shrinks beneath it. Byte moves and searches go through
 * Memory.
 */
using System;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn {
  public class ByteBuffer {
    int _blocksize;
    byte[] _buffer;
    /// <summary>
    /// Capacity of _buffer, while _datasize counts only the valid bytes at its start; indexing,
    /// reads and searches stop at _datasize.
    /// </summary>
    int _buffersize;
    int _datasize;
    int _position;
    public ByteBuffer() {
      _blocksize=1024;
    }
    /// <summary>
    /// With copy false the caller's array itself becomes the storage, so changes made through
    /// either side are seen by both until a growth moves the data to a new array. Null or empty
    /// input leaves the buffer unallocated.
    /// </summary>
    public ByteBuffer(byte[] buffer,bool copy) {
      _blocksize=1024;
      if(buffer!=null && buffer.Length>0) {
        if(copy) {
          ResizeIfNeeded(buffer.Length);
          Memory.Copy(buffer,0,_buffer,_position,buffer.Length);
          _datasize=buffer.Length;
        } else {
          _buffer=buffer;
          _datasize=_buffer.Length;
          _buffersize=_datasize;
        }
      }
    }
    /// <summary>
    /// Copies count bytes starting at offset; the position stays 0, so reading starts at the copied
    /// data.
    /// </summary>
    public ByteBuffer(byte[] buffer,int offset,int count) {
      _blocksize=1024;
      if(buffer!=null && count>0) {
        ResizeIfNeeded(count);
        Memory.Copy(buffer,offset,_buffer,_position,count);
        _datasize=count;
      }
    }
    public int Allocated {
      get { return _buffersize; }
    }
    public int AllocationBlockSize {
      set { _blocksize=value; }
      get { return _blocksize; }
    }
    public void Clear() {
      Reset();
      _datasize=0;
    }
    /// <summary>
    /// Returns null instead of throwing when the range does not lie wholly within the valid data;
    /// the cursor does not move.
    /// </summary>
    public byte[] Copy(int startposition,int size) {
      byte[] _data=null;
      if(startposition<_datasize && startposition+size<=_datasize) {
        _data=new byte[size];
        Memory.Copy(_buffer,startposition,_data,0,size);
      }
      return _data;
    }
    public byte[] Cut(int startposition,int size) {
      byte[] _data=Copy(startposition,size);
      if(_data!=null) {
        // Shifts the bytes after the removed range left over it; e.g. with 10 valid bytes, cutting
        // 3 at index 2 moves 5 bytes from index 5 to index 2, leaving 7.
        Memory.Copy(_buffer,startposition+size,_buffer,startposition,_datasize-startposition-size);
        _datasize-=size;
        if(_position>_datasize)
          _position=_datasize;
      }
      return _data;
    }
    public void Insert(byte[] buffer) {
      Insert(buffer,0,buffer.Length);
    }
    public void Insert(byte[] buffer,int offset,int size) {
      throw new System.NotImplementedException("ByteBuffer:Insert - This feature is not implemented yet. Please check in future releases.");
    }
    public byte this[int index] {
      get {
        // Bounded by the valid length, not the capacity, so spare bytes past _datasize can't be
        // reached.
        if(_buffer!=null && index<_datasize) {
          return _buffer[index];
        } else {
          ArgumentOutOfRangeException e=new ArgumentOutOfRangeException("index",index,"Out of Range");
          throw(e);
        }
      }
      set {
        if(_buffer!=null && index<_datasize) {
          _buffer[index]=value;
        } else {
          ArgumentOutOfRangeException e=new ArgumentOutOfRangeException("index",index,"Out of Range");
          throw(e);
        }
      }
    }
    public int Length {
      get { return _datasize; }
    }
    public int Position {
      // Values outside 0.._datasize are ignored without error.
      set { if(value>-1 && value<=_datasize) _position=value; }
      get { return _position; }
    }
    /// <summary>
    /// Returns 0 when no byte remains, which looks the same as a stored zero byte.
    /// </summary>
    public byte Read() {
      byte val=0;
      if(_buffer!=null && _position<_datasize) {
        val=(byte)_buffer.GetValue(_position);
        _position++;
      }
      return val;
    }
    public int Read(byte[] buffer) {
      int size=0;
      if(buffer!=null)
        size=Read(buffer,0,buffer.Length);
      return size;
    }
    /// <summary>
    /// Returns how many bytes were copied: at most size, and zero at the end of the data.
    /// </summary>
    public int Read(byte[] buffer,int offset,int size) {
      int read=0;
      if(_buffer!=null && _position<_datasize) {
        read=_datasize-_position;
        if(read>size)
          read=size;
        Memory.Copy(_buffer,_position,buffer,offset,read);
        _position+=read;
      }
      return read;
    }
    public void Reset() {
      _position=0;
    }
    /// <summary>
    /// Measures free space past _datasize and grows by whole blocks, always at least one; e.g. with
    /// capacity 0, block 1024 and 1500 bytes needed, nblocks is 1500/1024+1 = 2 and capacity
    /// becomes 2048. Only the valid bytes are carried over.
    /// </summary>
    void ResizeIfNeeded(int amountneeded) {
      int availspace=_buffersize-_datasize;
      if(amountneeded>availspace) {
        int neededspace=amountneeded-availspace;
        int nblocks=neededspace/_blocksize+1;
        int newbuffersize=_buffersize+nblocks*_blocksize;
        byte[] newbuffer=new byte[newbuffersize];
        if(_buffer!=null)
          Memory.Copy(_buffer,0,newbuffer,0,_datasize);
        _buffer=newbuffer;
        _buffersize=newbuffersize;
      }
    }
    /// <summary>
    /// Returns the absolute index of the first match at or after startposition, or -1; matching
    /// never runs past _datasize.
    /// </summary>
    public int Search(byte[] token,int startposition) {
      int tokenposition=-1;
      if(startposition<_datasize && _buffer!=null)
        tokenposition=Memory.Search(_buffer,_datasize,startposition,token);
      return tokenposition;
    }
    public void Write(byte[] buffer) {
      if(buffer!=null)
        Write(buffer,0,buffer.Length);
    }
    public void Write(byte val) {
      Write(new byte[]{val});
    }
    /// <summary>
    /// Overwrites from the cursor and lengthens the data only if the write runs past its end; e.g.
    /// writing 4 bytes at position 2 with 3 valid bytes leaves 6.
    /// </summary>
    public void Write(byte[] buffer,int offset,int size) {
      if(buffer!=null) {
        ResizeIfNeeded(size);
        Memory.Copy(buffer,offset,_buffer,_position,size);
        _position+=size;
        if(_position>_datasize)
          _datasize=_position;
      }
    }
  }
}
