/*
 * Builds a course as an array of floors, one per block of blockWidth, alternating between 0 and 1
 * in runs. The first run is 4 blocks and later runs are 1 to 3 blocks. Make seeds Random with 100,
 * so equal arguments give the same course.
 */
using UnityEngine;

public class MUCourse
{
    private float _blockWidth;
    private int[] _data;

    public MUCourse()
    {

    }

    public float blockWidth { get { return _blockWidth; } }

    public int GetFloor(float x)
    {
        // The cast truncates toward zero, so x between -blockWidth and 0 maps to block 0. Other
        // out-of-range x returns floor 0.
        int i = (int)(x / _blockWidth);
        return 0 <= i && i < _data.Length ? _data[i] : 0;
    }

    private void Make(float blockWidth, float length)
    {
        Random.InitState(100);
        _blockWidth = blockWidth;
        // Rounds up so the whole length is covered; for example, length 10 with width 3 gives 4
        // blocks.
        int count = Mathf.CeilToInt(length / _blockWidth);
        _data = new int[count];
        int dist = 4;
        int floor = 0;
        for (int i = 0; i < count; )
        {
            for (int d = 0; d < dist && i < count; d++, i++)
            {
                _data[i] = floor;
            }
            dist = Random.Range(1, 4);
            floor = (floor == 0) ? 1 : 0;
        }
    }

    public static MUCourse Create(float blockWidth, float length)
    {
        MUCourse course = new MUCourse();
        course.Make(blockWidth, length);
        return course;
    }
}
