using System.Collections.Generic;

namespace Veldevel.Common
{
    /// <summary>
    /// StringParser의 수신 큐. 잠금과 대기는 StringParser가 lockObj로 하므로 여기서는 기다리지 않는다
    /// (여기서 기다리면 lockObj를 쥔 채 멈춰 꺼내는 쪽과 서로 막힌다).
    /// </summary>
    public class SizeQueue<T>
    {
        private readonly Queue<T> queue;

        public SizeQueue(int maxSize)
        {
            queue = new Queue<T>(maxSize);
        }

        public int Count
        {
            get { return queue.Count; }
        }

        public void Enqueue(T item)
        {
            queue.Enqueue(item);
        }

        public T Dequeue()
        {
            return queue.Dequeue();
        }
    }
}
