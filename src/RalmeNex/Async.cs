using System;
using System.Collections;
using System.Collections.Generic;

namespace RalmeNex
{
    /// <summary>
    /// Represents an asynchronous operation.
    /// </summary> 
    public class Async
    {
        /// <summary>
        /// Callbacks queued by Then before completion; they run once, in FinishRunning.
        /// </summary>
        private List<Action<Async>> continuations = 
            new List<Action<Async>>();

        private IEnumerator flow;
        /// <summary>
        /// Last value yielded by the flow, or the result of the last nested Async.
        /// </summary>
        private object lastResult;
        private object value;
        private bool completed;
        private bool isRunning;

        /// <summary>
        /// Initializes a new instance of the <see cref="Async"/> class.
        /// </summary>
        /// <param name="flow">Flow</param>
        public Async(IEnumerator flow) {
            if (flow == null) {
                throw new ArgumentNullException();
            }
            this.flow = flow;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Async"/> class.
        /// </summary>
        /// <param name="asyncEnumerable">Async enumerable</param>
        public Async(System.Collections.IEnumerable asyncEnumerable)
        {
            if (asyncEnumerable == null) {
                throw new ArgumentNullException();
            }
            flow = asyncEnumerable.GetEnumerator();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Async"/> class.
        /// </summary>
        /// <param name="action">Action to be run</param>
        public Async(Action<Action<object>> action)
        {
            // Action constructors start at once; the action must call the supplied callback to
            // finish.
            RunAction(action);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Async"/> class.
        /// </summary>
        /// <param name="action">Action to be run</param>
        public Async(Action<Action> action)
        {
            RunAction(action);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Async"/> class.
        /// </summary>
        protected Async() { }

        /// <summary>
        /// Run the specified sequence of actions, does not return any value.
        /// </summary>
        /// <param name="flow">Sequence of actions to be run</param>
        /// <param name="callback">Callback that will be invoked when sequence is finished</param>
        public static void Run(IEnumerable flow, Action callback) {
            // The continuation is attached before running, so it fires even if the flow finishes
            // at once.
            var async = new Async(flow.GetEnumerator());
            async.Then(_ => callback());
            async.RunFlow();
        }

        /// <summary>
        /// Run the specified sequence of actions and store the last action's result.
        /// </summary>
        /// <param name="flow">Sequence of actions to be run</param>
        /// <typeparam name="T">The type of the value.</typeparam>
        public static void Run<T>(IEnumerable flow, Action<T> callback) {
            var async = new Async<T>(flow.GetEnumerator());
            // The result is the last value the flow yielded, cast to T.
            async.Then(finished => callback(finished.GetValue<T>()));
            async.RunFlow();
        }

        /// <summary>
        /// Sets the Action which will be invoked upon this async operation's completion.
        /// </summary>
        /// <param name="action">Action</param>
        public void Then(Action<Async> action) {
            // Once complete the action runs at once, on the calling thread.
            if (completed) {
                action(this);
            }
            else {
                continuations.Add(action);
            }
        }

        /// <summary>
        /// Gets the value of the async operation's result.
        /// </summary>
        /// <returns>The value.</returns>
        /// <typeparam name="T">The type of the value.</typeparam>
        public T GetValue<T>() {
            // Reads the last intermediate result, so it works before completion, unlike Value.
            if (lastResult != null) {
                return (T)lastResult;
            }
            return default(T);
        }

        public object Value {
            get {
                // Value may only be read after completion.
                if (!completed) {
                    throw new InvalidOperationException();
                }
                return this.value;
            }
        }

        protected void ContinueWithResult(object result)
        {
            if (!completed)
            {
                lastResult = result;

                // When a nested Async finishes later, this resumes the paused flow from where it
                // stopped.
                if (!isRunning) {
                    RunFlow();
                }
            }
        }

        protected virtual void SetValue(object value)
        {
            this.value = value;
        }

        protected void StartRunning()
        {
            isRunning = true;
        }

        protected void PauseRunning()
        {
            isRunning = false;
        }

        protected void FinishRunning(object result)
        {
            isRunning = false;
            completed = true;
            this.SetValue(result);

            // Run continuations added by Then.
            while (continuations.Count > 0) {
                // Hold on to the previously added continuations.
                var savedContinuations = new List<Action<Async>>(continuations);
                // Clear this async object's continuations list
                // so that nested Then operations can store the new callbacks.
                continuations.Clear();

                foreach (var continuation in savedContinuations) {
                    continuation(this);
                }
            }
            continuations.Clear();
        }

        private IEnumerator Flow {
            get
            {
                return flow;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException();
                }
                if (isRunning || completed) {
                    throw new InvalidOperationException();
                }

                flow = value;
            }
        }
        /**
         * Executes the actions of this async one item at a time in a `while` loop
         */
        private void RunFlow() {
            // Guards against reentry when a nested Async finishes at once and calls
            // ContinueWithResult.
            if (isRunning) {
                return;
            }
            StartRunning();

            try {
                while (flow != null && flow.MoveNext ()) {
                    var item = flow.Current;
                    // If another async object is created inside a flow, we need
                    // to run it synchronously.
                    if (item is Async) {
                        var async = (Async)item;
                        // Added before running the nested flow, so its result reaches lastResult
                        // even when it ends at once.
                        async.Then (finished => {
                            ContinueWithResult (finished.Value);
                        });
                        if (!async.completed) {
                            async.RunFlow ();
                            if (!async.completed) {
                                // The nested work is pending; the flow stops here and resumes from
                                // ContinueWithResult.
                                PauseRunning ();
                                return;
                            }
                        }
                        // not a async object, so just store it (process later when finishing)
                    } else {
                        // Plain values, including null, only replace lastResult; the flow carries
                        // on at once.
                        lastResult = item;
                    }
                }
                FinishRunning (lastResult);
            } finally {
                // Clears the running flag if the flow throws, so it can be run again.
                if (!completed) {
                    PauseRunning ();
                }
            }
        }

        /**
         * When an Async object is created from a Action<Action<object>>, this method
         * is called to setup the first action, which is the one passed to the constructor
         */
        private void RunAction(Action<Action<object>> action) {
            StartRunning();
            // The value given to the callback becomes the final value.
            action (a => FinishRunning (a));
        }

        /**
         * When an Async object is created from a Action<Action>, this method
         * is called to setup the first action, which is the one passed to the constructor
         */
        private void RunAction(Action<Action> action) {
            StartRunning();
            action (() => FinishRunning (null));
        }
    }

    public class Async<T> : Async
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Async{T}"/> class.
        /// </summary>
        /// <param name="flow">Flow</param>
        public Async(IEnumerator flow) : base(flow) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Async{T}"/> class.
        /// </summary>
        /// <param name="flow">Flow</param>
        public Async(IEnumerable flow) : base(flow) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Async{T}"/> class.
        /// </summary>
        /// <param name="action">Action to be run</param>
        public Async(Action<Action<T>> action)
        {
            RunAction(action);
        }

        /**
         * When an Async object is created from a Action<Action<T>>, this method
         * is called to setup the first action, which is the one passed to the constructor
         */
        private void RunAction(Action<Action<T>> action) {
            StartRunning();
            action (a => FinishRunning (a));
        }

        public new T Value
        {
            get
            {
                // Null gives default(T), so a value type reads as zero instead of throwing.
                return base.Value == null ? default(T) : (T)base.Value;
            }
        }

        /// <summary>
        /// Called by base class Async during execution to set the "return value" of
        /// the asynchronous method.
        /// 
        /// Checks that the right type is used.
        /// </summary>
        protected override void SetValue (object value)
        {
            // Casting here makes a wrongly typed result throw at completion, not at read time.
            base.SetValue (value == null ? default(T) : (T)value);
        }
    }

    public struct Pair<A,B>{
        public A first;
        public B second;
        public Pair(A a, B b)
        {
            first = a;
            second = b;
        }
    }

    public class Pair{
        public Pair(){}
        /// <summary>
        /// Lets the compiler infer both types, e.g. Make(1, "a") gives Pair&lt;int,string&gt;.
        /// </summary>
        public static Pair<A, B> Make<A, B>(A a, B b){
            return new Pair<A, B>(a,b);
        }
    }
}
