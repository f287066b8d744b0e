/*
 * A typed list of Ball built on CollectionBase and used as a ring: the indexer and Insert shift
 * any out-of-range index by whole multiples of the count, so neighbours can be read past either
 * end.
 */
using System.Collections;

public class BallArray : CollectionBase
{

    //构造函数
    //构造一个初始容量可变的集合类
    public BallArray(int capacity) : base(capacity) {

    }

    //构造函数
    //构造一个初始容量固定的集合类
    public BallArray() {

    }


    //从尾部插入
    public void Add(Ball value) {

        List.Add(value);

    }

    //移除指定的值
    public void Remove(Ball value) {

        List.Remove(value);

    }

    //在指定的位置插入
    //就是将将要插入位置后的索引后移一位，值不动
    public void Insert(int index, Ball value) {

        // Wrapping uses the count before insertion. With 5 items, Insert(5, b) lands at index 0,
        // not at the end, and Insert(-1, b) lands at index 4, before the last item. On an empty
        // list, only index 0 is accepted.
        while (List.Count > 0 && (index < 0 || index >= List.Count)) {
            if (index < 0) {
                index += List.Count;
            } else if (index >= List.Count) {
                index -= List.Count;
            }
        }

        List.Insert(index, value);
    }

    //判断目标值是否存在
    public bool Contains(Ball value) {

        return List.Contains(value);

    }

    //获得指定值的索引值
    public int IndexOf(Ball value) {

        return List.IndexOf(value);

    }

    //给其付一个索引值
    public Ball this[int index] {

        get {
            // Indices wrap around the ring: with 5 items, -1 reads item 4 and 6 reads item 1. An
            // empty list skips the loop, and reading it fails.
            while (List.Count > 0 && (index < 0 || index >= List.Count)) {
                if (index < 0) {
                    index += List.Count;
                } else if (index >= List.Count) {
                    index -= List.Count;
                }
            }
            return List[index] as Ball;
        }

        set {
            // The setter wraps the same way as the getter, so writing at -1 replaces the last
            // item.
            while (List.Count > 0 && (index < 0 || index >= List.Count)) {
                if (index < 0) {
                    index += List.Count;
                } else if (index >= List.Count) {
                    index -= List.Count;
                }
            }
            List[index] = value;
        }

    }
}
