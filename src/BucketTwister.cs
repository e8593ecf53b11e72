/*
 * Picks payloads at random with weights that change after every pick. Each bucket weighs 2 to the
 * power of its level. The picked bucket drops to its minimum level, while every other bucket rises
 * one level toward its maximum. A recently picked payload therefore becomes less likely until it
 * recovers.
 */
using UnityEngine;
using System.Collections.Generic;

/// Implementation of the **Bucket twister** random algorithm.
public class BucketTwister : MonoBehaviour
{
  public object       randomBucket
  {
    get
    {
      int totalSize       = GetTotalSize();
      // Example: levels 3 and 1 weigh 8 and 2, so a draw of 0 to 7 picks the first bucket and 8 or
      // 9 the second.
      int randomSize      = Random.Range(0, totalSize);

      Bucket bucket       = null;
      int bucketIndex     = -1;

      int size            = 0;
      int count           = m_buckets.Count;
      for (int i = 0; i < count; ++i)
      {
        bucket = m_buckets[i];
        if (randomSize < size + bucket.size)
        {
          bucketIndex = i;
          break;
        }
        size += bucket.size;
      }

      if (bucketIndex >= 0)
      {
        for (int i = 0; i < count; ++i)
        {
          if (i != bucketIndex)
          {
            m_buckets[i].Fill();
          }
        }
      }

      if (bucket != null)
      {
        bucket.Spill();
        return bucket.payload;
      }

      // Reached with no buckets, since the loop then never runs and bucket stays null.
      return null;
    }
  }

  private List<Bucket>
                      m_buckets;

  private class Bucket
  {
    public int        current       { get; set; }
    public int        min           { get; set; }
    public int        max           { get; set; }
    public object     payload       { get; set; }

    public bool       isFull        { get { return current == max; } }
    /// <summary>
    /// A negative level gives weight 0.
    /// </summary>
    public int        size          { get { return current >= 0 ? (int)Mathf.Pow(2.0f, current) : 0; } }

    public Bucket(int min, int max, object payload)
    {
      this.min      = min;
      this.max      = max;
      // New buckets start at their maximum level, the heaviest weight.
      this.current  = max;
      this.payload  = payload;
    }

    public void Spill()
    {
      current       = min;
    }

    public void Fill()
    {
      if (current < max)
      {
        current += 1;
      }
    }
  }

  void Awake()
  {
    m_buckets       = new List<Bucket>(16);
  }

  public void AddBucket(int min, int max, object payload)
  {
    m_buckets.Add(new Bucket(min, max, payload));
  }

  private int GetTotalSize()
  {
    int totalSize   = 0;

    for (int i = 0, s = m_buckets.Count; i < s; ++i)
    {
      totalSize    += m_buckets[i].size;
    }
    return totalSize;
  }
}
