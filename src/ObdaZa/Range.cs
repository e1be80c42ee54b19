/*
 * A byte range of a file, as a Range request asks for it and a Content-Range answer gives it:
 * first and last byte (both included) and the whole file's length (-1 when the answer does not say).
 * Next moves it on to the following range of the same size.
 */
namespace ObdaZa
{
	public class Range
	{
		public int FirstBytePos;
		public int LastBytePos;
		public int ContentLength;

		/// <summary>
		/// The answer "bytes */length": no range, only the file's length.
		/// </summary>
		public Range (int contentLength) : this (-1, -1, contentLength)
		{
		}

		public Range (int firstBytePos, int lastBytePos) : this (firstBytePos, lastBytePos, -1)
		{
		}

		public Range (int firstBytePos, int lastBytePos, int contentLength)
		{
			FirstBytePos = firstBytePos;
			LastBytePos = lastBytePos;
			ContentLength = contentLength;
		}

		public bool IsValid {
			get {
				return FirstBytePos >= 0 && LastBytePos >= FirstBytePos && (ContentLength < 0 || LastBytePos < ContentLength);
			}
		}

		public void Next ()
		{
			int span = LastBytePos - FirstBytePos;
			FirstBytePos = LastBytePos + 1;
			LastBytePos = FirstBytePos + span;
		}
	}
}
