// Stand-in for the online high-score table that HighscoresPanel reads and writes: the table is kept in
// memory for the run, best first, and answers at once.
using System.Collections.Generic;

public class HighScore
{
	public class Entry
	{
		public int rank;
		public string userName;
		public int value;
	}

	public static HighScore instance = new HighScore();

	public List<Entry> highScores = new List<Entry>();
	public bool isLoaded;
	public bool isSubmitted;

	List<Entry> table = new List<Entry>();

	// the 10 entries from that rank
	public void Retrieve(int fromRank)
	{
		highScores = new List<Entry>();
		for (int i = fromRank - 1; i >= 0 && i < table.Count && highScores.Count < 10; i++) {
			highScores.Add(new Entry() { rank = i + 1, userName = table[i].userName, value = table[i].value });
		}
		isLoaded = true;
	}

	public void Submit(string name, int score, int seconds)
	{
		int i = 0;
		while (i < table.Count && table[i].value >= score) {
			i++;
		}
		table.Insert(i, new Entry() { userName = name, value = score });
		isSubmitted = true;
	}
}
