/*
 * A typed wrapper around one PlayerPrefs string key. Reading parses the stored text with the
 * invariant culture, using the round-trip form for DateTime. It falls back to the default when the
 * key is absent, cannot be parsed or is rejected by the validator. Writing validates, stores the
 * formatted text and notifies handlers. BindTo registers a handler and calls it at once, and
 * Delete removes the key and reports the default.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Belrador.System
{
    /// <summary>
    /// A named setting persisted in PlayerPrefs under its key. Values failing the validator are
    /// neither stored nor read back; the default stands in for them.
    /// </summary>
    public class AppConfig<T>
    {
        private readonly string m_key;
        private readonly T m_defaultValue;
        /// <summary>
        /// Null means every value is accepted.
        /// </summary>
        private readonly Func<T, bool> m_validator;
        private Action<T> m_onChanged;

        public AppConfig(string key, T defaultValue, string description, Func<T, bool> validator = null)
        {
            m_key = key;
            m_defaultValue = defaultValue;
            m_validator = validator;
        }

        public T Value
        {
            get
            {
                if (!PlayerPrefs.HasKey(m_key))
                {
                    return m_defaultValue;
                }
                T value;
                try
                {
                    value = Parse(PlayerPrefs.GetString(m_key));
                }
                catch (FormatException)
                {
                    return m_defaultValue;
                }
                // A stored value the validator rejects reads as the default; for example, 0 stored
                // under a validator of v > 0 yields the default.
                return IsValid(value) ? value : m_defaultValue;
            }
            set
            {
                // An invalid value leaves the stored text unchanged and fires no handler.
                if (!IsValid(value))
                {
                    Debug.LogWarning("AppConfig " + m_key + ": invalid value ignored: " + value);
                    return;
                }
                PlayerPrefs.SetString(m_key, Format(value));
                // Handlers are called even when the new value equals the old one.
                if (m_onChanged != null)
                {
                    m_onChanged(value);
                }
            }
        }

        public void Delete()
        {
            PlayerPrefs.DeleteKey(m_key);
            if (m_onChanged != null)
            {
                // Handlers get the default because that is what Value returns once the key is
                // gone.
                m_onChanged(m_defaultValue);
            }
        }

        /// <summary>
        /// Calls handler with the current value now and with every new value later.
        /// </summary>
        public void BindTo(Action<T> handler)
        {
            m_onChanged += handler;
            handler(Value);
        }

        public static implicit operator T(AppConfig<T> config)
        {
            return config.Value;
        }

        private bool IsValid(T value)
        {
            return m_validator == null || m_validator(value);
        }

        private static string Format(T value)
        {
            if (value is DateTime)
            {
                // The "o" format keeps the DateTime Kind, which Parse restores through
                // RoundtripKind.
                return ((DateTime)(object)value).ToString("o", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static T Parse(string text)
        {
            if (typeof(T) == typeof(DateTime))
            {
                return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
