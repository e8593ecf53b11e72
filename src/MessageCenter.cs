/*
 * A per-frame message bus. Senders take a pooled, reset message from AddMessage and fill it in,
 * and Update drains the queue in order. For each message it calls the handlers registered for that
 * exact runtime type, with the message set as current for GetMessage, then returns it to that
 * type's pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues messages and dispatches them once a frame to the handlers registered for their type.
/// Messages are pooled per type and start clean. It lives on the persistent core object, so
/// handlers whose owner has been destroyed are dropped instead of called.
/// </summary>
public class MessageCenter : MonoBehaviour, game.IMessageDispatcher, game.IMessageProvider
{
    public delegate bool MessageHandler(game.IMessageProvider provider);

    private class Registration
    {
        /// <summary>
        /// Deregister matches this by reference, while dispatch uses Unity's null check, so a
        /// destroyed owner is dropped there.
        /// </summary>
        public UnityEngine.Object owner;
        public MessageHandler handler;
    }

    private Dictionary<Type, List<Registration>> m_handlers = new Dictionary<Type, List<Registration>>();
    private Dictionary<Type, Stack<game.Message>> m_pool = new Dictionary<Type, Stack<game.Message>>();
    private Queue<game.Message> m_queue = new Queue<game.Message>();
    /// <summary>
    /// Set only while a handler runs; null between messages.
    /// </summary>
    private game.Message m_currentMessage;

    public T AddMessage<T>() where T : game.Message, new()
    {
        Stack<game.Message> pool;
        T message = m_pool.TryGetValue(typeof(T), out pool) && pool.Count > 0 ? (T)pool.Pop() : new T();
        // Runs on reused and new messages alike; the returned object is already queued, so callers
        // fill it after this call.
        message.ResetToCleanState();
        m_queue.Enqueue(message);
        return message;
    }

    public T GetMessage<T>() where T : game.Message, new()
    {
        // Null when the current message is not a T, and outside dispatch.
        return m_currentMessage as T;
    }

    public void Register<T>(UnityEngine.Object owner, MessageHandler handler) where T : game.Message
    {
        List<Registration> registrations;
        if (!m_handlers.TryGetValue(typeof(T), out registrations))
        {
            registrations = new List<Registration>();
            m_handlers[typeof(T)] = registrations;
        }

        Registration registration = new Registration();
        registration.owner = owner;
        registration.handler = handler;
        // Registering the same handler twice adds two entries, so it is called twice per message.
        registrations.Add(registration);
    }

    public void Deregister<T>(UnityEngine.Object owner) where T : game.Message
    {
        List<Registration> registrations;
        if (m_handlers.TryGetValue(typeof(T), out registrations))
        {
            // Removes every handler this owner has for T.
            registrations.RemoveAll(r => ReferenceEquals(r.owner, owner));
        }
    }

    private void Update()
    {
        DispatchMessages();
    }

    private void DispatchMessages()
    {
        // Messages that handlers add go onto this same queue and are delivered in this same loop.
        while (m_queue.Count > 0)
        {
            game.Message message = m_queue.Dequeue();
            Type type = message.GetType();

            List<Registration> registrations;
            if (m_handlers.TryGetValue(type, out registrations))
            {
                // Owners destroyed since they registered are dropped.
                registrations.RemoveAll(r => r.owner == null);

                // The copy lets handlers register or deregister during the loop; the recheck skips
                // owners that compare null by then.
                foreach (Registration registration in registrations.ToArray())
                {
                    if (registration.owner == null)
                        continue;

                    m_currentMessage = message;
                    registration.handler(this);
                }
            }

            m_currentMessage = null;

            Stack<game.Message> pool;
            if (!m_pool.TryGetValue(type, out pool))
            {
                pool = new Stack<game.Message>();
                m_pool[type] = pool;
            }
            // A handler must not keep the message after it returns, since the next AddMessage of
            // that type resets and reuses it.
            pool.Push(message);
        }
    }
}
