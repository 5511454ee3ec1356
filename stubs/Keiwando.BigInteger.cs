// Stand-in for the Keiwando.BigInteger package: an arbitrary-size integer class over System.Numerics.BigInteger.
namespace Keiwando.BigInteger
{
    public class BigInteger
    {
        private readonly System.Numerics.BigInteger value;

        public BigInteger(System.Numerics.BigInteger _value)
        {
            value = _value;
        }

        public BigInteger(long _value)
        {
            value = _value;
        }

        public BigInteger(string _digits)
        {
            value = System.Numerics.BigInteger.Parse(_digits, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static implicit operator BigInteger(int _value)
        {
            return new BigInteger(_value);
        }

        public static implicit operator BigInteger(long _value)
        {
            return new BigInteger(_value);
        }

        public static BigInteger operator +(BigInteger _lhs, BigInteger _rhs)
        {
            return new BigInteger(_lhs.value + _rhs.value);
        }

        public static BigInteger operator -(BigInteger _lhs, BigInteger _rhs)
        {
            return new BigInteger(_lhs.value - _rhs.value);
        }

        public static BigInteger operator *(BigInteger _lhs, BigInteger _rhs)
        {
            return new BigInteger(_lhs.value * _rhs.value);
        }

        public static BigInteger operator /(BigInteger _lhs, BigInteger _rhs)
        {
            return new BigInteger(_lhs.value / _rhs.value);
        }

        public static BigInteger Divide(BigInteger _lhs, BigInteger _rhs)
        {
            return _lhs / _rhs;
        }

        public static bool operator <(BigInteger _lhs, BigInteger _rhs)
        {
            return _lhs.value < _rhs.value;
        }

        public static bool operator >(BigInteger _lhs, BigInteger _rhs)
        {
            return _lhs.value > _rhs.value;
        }

        public static bool operator <=(BigInteger _lhs, BigInteger _rhs)
        {
            return _lhs.value <= _rhs.value;
        }

        public static bool operator >=(BigInteger _lhs, BigInteger _rhs)
        {
            return _lhs.value >= _rhs.value;
        }

        // Null stays comparable: callers test an unset amount against null.
        public static bool operator ==(BigInteger _lhs, BigInteger _rhs)
        {
            if (ReferenceEquals(_lhs, null) || ReferenceEquals(_rhs, null))
                return ReferenceEquals(_lhs, _rhs);
            return _lhs.value == _rhs.value;
        }

        public static bool operator !=(BigInteger _lhs, BigInteger _rhs)
        {
            return !(_lhs == _rhs);
        }

        public override bool Equals(object _other)
        {
            return _other is BigInteger other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
