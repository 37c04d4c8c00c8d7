using System;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Summary description for ValidOperandType.
	/// </summary>
	public class ValidOperandType
	{
		/// <summary>
		/// Holds one permitted pairing of left and right operand types for an operator type.
		/// </summary>
		private Type _operatorType;
		private Type _leftType;
		private Type _rightType;

		/// <summary>
		/// Initializes a new instance of the <see cref="ValidOperandType"/> class.
		/// </summary>
		public ValidOperandType()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValidOperandType"/> class.
		/// </summary>
		/// <param name="operatorType">Type of the operator.</param>
		/// <param name="leftOperandType">Type of the left operand.</param>
		/// <param name="rightOperandType">Type of the right operand.</param>
		public ValidOperandType(Type operatorType, Type leftOperandType,
			Type rightOperandType)
		{
			// Any of these may be null, since the parameterless constructor leaves all three unset
			// as well.
			_operatorType = operatorType;
			_leftType = leftOperandType;
			_rightType = rightOperandType;
		}

		#region Public Properties
		/// <summary>
		/// Gets or sets the type of the operator.
		/// </summary>
		/// <value>The type of the operator.</value>
		public Type OperatorType
		{
			get { return _operatorType; }
			set { _operatorType = value; }
		}

		/// <summary>
		/// Gets or sets the type of the left.
		/// </summary>
		/// <value>The type of the left.</value>
		public Type LeftType
		{
			get { return _leftType; }
			set { _leftType = value; }
		}

		/// <summary>
		/// Gets or sets the type of the right.
		/// </summary>
		/// <value>The type of the right.</value>
		public Type RightType
		{
			get { return _rightType; }
			set { _rightType = value; }
		}
		#endregion	// Public Properties
	}
}
