/*
 * Stores bytes in a queue of fixed-size arrays. Write fills the tail array, writeChunk, and
 * enqueues a fresh one when it is full. Read drains the head array, readChunk, and dequeues it
 * once it is used up. Byte copies run outside syncRoot, while positions and the queue change under
 * it. Available and DataReady let a reader check for data or get an event that Write sets.
 */
using System;
using System.Threading;
using System.Collections;

internal class ChunkedBuffer
{
	public int Read(byte[]buffer,int offset,int count)
	{
		int length;
		object lockObject;
		// With one chunk, reader and writer share an array, so writePosition bounds the read; it
		// is checked again under the lock because Write may enqueue meanwhile.
		if(chunks.Count==1)
		{
			System.Threading.Monitor.Enter(lockObject=syncRoot);
			try
			{
				if(chunks.Count==1)
				{
					length=System.Math.Min(writePosition-readPosition,count);
				}
				else
				{
					// A chunk was enqueued since the first check, so the current one is full up to
					// chunkSize.
					length=System.Math.Min(chunkSize-readPosition,count);
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		else
		{
			length=System.Math.Min(chunkSize-readPosition,count);
		}
		System.Buffer.BlockCopy(readChunk,readPosition,buffer,offset,length);
		readPosition+=length;
		if(readPosition>=chunkSize)
		{
			if(chunks.Count>1)
			{
				System.Threading.Monitor.Enter(lockObject=syncRoot);
				try
				{
					chunks.Dequeue();
					readChunk=(byte[])chunks.Peek();
					readPosition=0;
				}
				finally
				{
					System.Threading.Monitor.Exit(lockObject);
				}
			}
			else
			{
				System.Threading.Monitor.Enter(lockObject=syncRoot);
				try
				{
					if(chunks.Count>1)
					{
						chunks.Dequeue();
						readChunk=(byte[])chunks.Peek();
						readPosition=0;
					}
					else if(readPosition!=writePosition)
					{
						readPosition=0;
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(lockObject);
				}
			}
		}
		return length;
	}

	public void Write(byte[]buffer,int offset,int count)
	{
		while(count>0)
		{
			// Example: chunkSize 4096, writePosition 4000, count 200 copies 96 bytes, enqueues a
			// new chunk, then copies 104.
			int length=System.Math.Min(chunkSize-writePosition,count);
			System.Buffer.BlockCopy(buffer,offset,writeChunk,writePosition,length);
			object lockObject;
			System.Threading.Monitor.Enter(lockObject=syncRoot);
			try
			{
				writePosition+=length;
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
			if(writePosition>=chunkSize)
			{
				writeChunk=new byte[chunkSize];
				System.Threading.Monitor.Enter(lockObject=syncRoot);
				try
				{
					chunks.Enqueue(writeChunk);
					writePosition=0;
				}
				finally
				{
					System.Threading.Monitor.Exit(lockObject);
				}
			}
			dataEvent.Set();
			offset+=length;
			count-=length;
		}
	}

	public ManualResetEvent DataReady()
	{
		// The reset comes before the check, so a later Write sets the event again; null means data
		// is already there.
		dataEvent.Reset();
		if (Available() > 0)
			return null;
		return dataEvent;
	}

	public int Available()
	{
		int length;
		object lockObject;
		System.Threading.Monitor.Enter(lockObject=syncRoot);
		try
		{
			// Example: 3 chunks of 4096, writePosition 100, readPosition 1000 gives
			// 2*4096+100-1000 = 7292.
			length=(chunks.Count==0?0:(chunks.Count-1)*chunkSize+writePosition-readPosition);
		}
		finally
		{
			System.Threading.Monitor.Exit(lockObject);
		}
		return length;
	}

	Queue chunks;
	byte[]readChunk;
	byte[] writeChunk;
	int readPosition;
	int writePosition;
	int chunkSize;
	ManualResetEvent dataEvent;

	object syncRoot;
}
