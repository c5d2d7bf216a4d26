/*
 * Holds recorded samples keyed by frame index and expands them into a timeline with one entry per
 * frame. Add collects samples. FinishTimeline must run once before Get or GetCurrentAndNext, and
 * Destroy releases both stores.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
	public class ReplayDataCollection<T> where T : ReplayBaseData
	{
		private Dictionary<int, T> loadCollection;
		private List<T> timeLine;

		public ReplayDataCollection()
		{
			loadCollection = new Dictionary<int, T>();
		}

		public void Add(int index, T data)
		{
			loadCollection.Add(index,data);
		}
		
		public T Get(int index)
		{
			return timeLine[index];
		}
		public void GetCurrentAndNext(int time, out T current, out T next)
		{
			int curreIndex = time;
			// With 3 samples and time 2, next falls back to 2.
			int nextIndex = time + 1 >= loadCollection.Count ? time : time + 1;
			
			current = timeLine[curreIndex];
			next = timeLine[nextIndex];
		}
		
		/// <summary>
		/// Needs at least one sample, with keys added in ascending order. Each frame blends the
		/// last sample reached with the upcoming one, and nextLoadKey holds the key before that.
		/// For keys 0, 3, 5 and lastIndex 6, frames 0-2 pair samples 0 and 3 with gap 3, frames 3-4
		/// pair samples 3 and 5 with gap 2, and frames 5-6 pair sample 5 with itself.
		/// </summary>
		public void FinishTimeline(int lastIndex)
		{
			timeLine = new List<T>(lastIndex + 1);
			
			List<int> loadKeys = loadCollection.Keys.ToList();
			int currentLoadKeyIndex = 0;
			int currentLoadKey = loadKeys[currentLoadKeyIndex];
			T currentLoadData = loadCollection[currentLoadKey];
			
			for (int i = 0; i <= lastIndex; i++)
			{
				if (i == currentLoadKey)
				{
					currentLoadData = loadCollection[currentLoadKey];
					if (currentLoadKeyIndex + 1 < loadKeys.Count)
						currentLoadKey = loadKeys[++currentLoadKeyIndex]; 
				}

				int nextLoadKey = loadKeys[currentLoadKeyIndex != 0 ? currentLoadKeyIndex - 1 : 0];
				float interpolationDegree = MathUtils.Scale(i, nextLoadKey, currentLoadKey, 0, 1);
				timeLine.Add(currentLoadData.Interpolate(currentLoadData, loadCollection[currentLoadKey], interpolationDegree, currentLoadKey - nextLoadKey) as T);
			}
		}

		public int GetLastValidIndex()
		{
			return loadCollection.Last().Key;
		}
		
		public void Destroy()
		{
			foreach (T data in loadCollection.Values)
				data.Clear();
			foreach (T data in timeLine)
				data.Clear();
			loadCollection.Clear();
			timeLine.Clear();
			loadCollection = null;
			timeLine = null;
		}
	}
}
