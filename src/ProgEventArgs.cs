/*
 * Carries the outcome of a programming run to ProgEventHandler subscribers. The outcome is a
 * TYPE_RESULT code plus a description, and neither can change after construction.
 */
using System;

namespace MelvoRix
{
    public enum TYPE_RESULT
    {
        PortError = 0,
        TimeoutError = 1,
        Interrupt = 2,
        Error = 3,
        Ok = 4
    };

    public class ProgEventArgs : EventArgs
    {
        private string m_Description;
        private TYPE_RESULT m_TypeResult;

        public ProgEventArgs(TYPE_RESULT type_result , string description)
        {
            m_Description = description;
            m_TypeResult = type_result;
        }

        /// <summary>
        /// Here the description is set to an empty string rather than null, so readers can use it
        /// without a null check.
        /// </summary>
        public ProgEventArgs(TYPE_RESULT type_result)
        {
            m_TypeResult = type_result;
            m_Description = "";
        }

        public TYPE_RESULT TypeResult
        {
            get { return m_TypeResult; }
        }

        public string Description
        {
            get { return m_Description; }
        }
    };

    public delegate void ProgEventHandler(object sender, ProgEventArgs e);
}
