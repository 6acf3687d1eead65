/*
 * Holds one set of counts (Total, Mono, Color, Doislados, Eventos) as plain ints, tagged with a
 * CounterType and a timestamp. Every property passes straight through to its backing field, so
 * Total is never derived from the other counts and negative values are accepted.
 */
using System;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class Counter
    {
        private DateTime _dateTimeRead;
        private int _total;
        private int _mono;
        private int _eventos;
        private int _color;
        private int _Doislados;
        private CounterType _type;


        public CounterType Type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }
        public int Color
        {
            get
            {
                return _color;
            }

            set
            {
                _color = value;
            }
        }
        public int Mono
        {
            get
            {
                return _mono;
            }

            set
            {
                _mono = value;
            }
        }
        public int Doislados
        {
            get
            {
                return _Doislados;
            }

            set
            {
                _Doislados = value;
            }
        }
        public int Eventos
        {
            get
            {
                return _eventos;
            }

            set
            {
                _eventos = value;
            }
        }
        public int Total
        {
            get
            {
                return _total;
            }

            set
            {
                _total = value;
            }
        }
        public DateTime DateTimeRead
        {
            get
            {
                return _dateTimeRead;
            }

            set
            {
                _dateTimeRead = value;
            }
        }

        /// <summary>
        /// Type stays at CounterType's default value. Eventos and Doislados are not assigned here,
        /// but they start at zero as int fields, so every count begins at 0.
        /// </summary>
        public Counter()
        {
            _color = 0;
            _mono = 0;
            _total = 0;
            // The timestamp is local time taken when the object is constructed, not when the
            // counts are filled in; set DateTimeRead explicitly if those moments differ.
            _dateTimeRead = DateTime.Now;
        }

        public Counter(CounterType type)
        {
            _color = 0;
            _mono = 0;
            _total = 0;
            _type = type;
            _dateTimeRead = DateTime.Now;
        }
    }
}
