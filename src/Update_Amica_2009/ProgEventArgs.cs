/*
 * Event data for a result notification, pairing a TYPE_RESULT with a text description; the
 * one-argument constructor sets the description to an empty string rather than null.
 */
using System;

namespace MelneRel
{
    public class ProgEventArgs : EventArgs
    {
        string m_Description;
        TYPE_RESULT m_TypeResult;

        public ProgEventArgs(TYPE_RESULT type_result, string description) {
            m_Description = description;
            m_TypeResult = type_result;
        }

        public ProgEventArgs(TYPE_RESULT type_result) {
            m_TypeResult = type_result;
            m_Description = "";
        }

        public TYPE_RESULT TypeResult {
            get { return m_TypeResult; }
        }

        public string Description {
            get { return m_Description; }
        }
    }
}
