// The project's running mean: the average of every sample added so far, kept without storing the samples.
public class TinyMean
{
    private double sum;
    private long count;

    public void Add(float value)
    {
        sum += value;
        count++;
    }

    public float Mean
    {
        get { return count == 0 ? 0f : (float)(sum / count); }
    }
}
