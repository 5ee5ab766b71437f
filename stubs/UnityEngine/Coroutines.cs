// Stand-in for the Unity engine: coroutines, yield instructions, SerializeField and Animator.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal string _name;
        internal bool _done;
        IEnumerator _routine;
        Coroutine _waitOn;
        Coroutine _nested;
        double _resumeAt = -1;
        int _frame;

        Coroutine()
        {
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.Alive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _routine = routine, _name = name };
            Host.Coroutines.Add(c);
            c.Step();
            return c;
        }

        internal bool OwnerAlive
        {
            get { return _owner.Alive && _owner.gameObject.activeInHierarchy; }
        }

        /// <summary>True when the coroutine may resume in this frame's coroutine phase.</summary>
        internal bool Ready
        {
            get
            {
                if (_frame >= Time.frameCount)
                    return false;
                if (_waitOn != null)
                    return _waitOn._done;
                return _resumeAt < 0 || Host._time + 1e-6 >= _resumeAt;
            }
        }

        internal void Step()
        {
            _frame = Time.frameCount;
            _waitOn = _nested = null;
            _resumeAt = -1;
            bool more;
            try
            {
                more = _routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (_done)
                return;
            if (!more)
            {
                Finish();
                return;
            }
            object y = _routine.Current;
            if (y is WaitForSeconds w)
                _resumeAt = Host._time + w._seconds;
            else if (y is Coroutine c)
                _waitOn = c;
            else if (y is IEnumerator e)
                _waitOn = _nested = Start(_owner, e, null);
        }

        void Finish()
        {
            _done = true;
            Host.Coroutines.Remove(this);
            foreach (var waiter in Host.Coroutines.Where(c => c._waitOn == this).ToList())
            {
                if (waiter._done)
                    continue;
                if (waiter.OwnerAlive)
                    waiter.Step();
                else
                    waiter.Stop();
            }
        }

        internal void Stop()
        {
            if (_done)
                return;
            _done = true;
            Host.Coroutines.Remove(this);
            _nested?.Stop();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
            // The stand-in has no animation: playing a state changes nothing that the game reads.
        }
    }
}
