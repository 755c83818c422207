namespace Priority_Queue 
{
    /// <summary>
    /// Base type for nodes held in a FastPriorityQueue. The queue's bookkeeping is stored on the
    /// node itself, so path-finding data goes in a subclass.
    /// </summary>
    public class FastPriorityQueueNode
    {
            /// <summary>
            ///     The Priority to insert this node at.  Must be set BEFORE adding a node to the queue (ideally just once, using a constructor).
            ///     Should not be manually edited once the node has been enqueued - use queue.UpdatePriority() instead.
            /// </summary>
            public double Priority { get; set; }

            // The remaining fields are used in the implementation of the queue.
            // They should *not* be read/modified by classes outside of FastPriorityQueue.

            public long InsertionIndex { get; set; }

            /// <summary>
            ///     Represents the current position in the queue
            /// </summary>
            public int QueueIndex { get; set; }
    }
}
