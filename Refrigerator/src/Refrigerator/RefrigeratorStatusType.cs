using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using Opc.Ua;

namespace Refrigerator
{
	#region RefrigeratorStatusType Class
	/// <summary>
	/// Refrigerator Status Type.
	/// </summary>
    /// <remarks>This is a structure.</remarks>
	[DataContract(Namespace="http://industrial.calrito.com/UA/Refrigerator")]
    [GeneratedCodeAttribute("Opc.Ua.ModelCompiler", "1.0.0.0")]
	public class RefrigeratorStatusType : Opc.Ua.IEncodeable, System.ICloneable
	{
		#region Constructors
		/// <summary>
		/// The default constructor.
		/// </summary>
		public RefrigeratorStatusType()
		{
			Initialize();
		}

		[OnDeserializing()]
		private void Initialize(StreamingContext context)
		{
			Initialize();
		}

		private void Initialize()
		{
			m_condensorMotorRunning = true;
			m_preasureBeforePump = (double)0;
			m_preasureAfterPump = (double)0;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Condensor Motor Running
		/// </summary>
		[DataMemberAttribute(Name="CondensorMotorRunning", IsRequired=false, Order=1)]
		public bool CondensorMotorRunning
		{
			get { return m_condensorMotorRunning; }

			set { m_condensorMotorRunning = value; }
		}

		/// <summary>
		/// Pressure before pump
		/// </summary>
		[DataMemberAttribute(Name="PreasureBeforePump", IsRequired=false, Order=2)]
		public double PreasureBeforePump
		{
			get { return m_preasureBeforePump; }

			set { m_preasureBeforePump = value; }
		}

		/// <summary>
		/// Pressure after pump
		/// </summary>
		[DataMemberAttribute(Name="PreasureAfterPump", IsRequired=false, Order=3)]
		public double PreasureAfterPump
		{
			get { return m_preasureAfterPump; }

			set { m_preasureAfterPump = value; }
		}
		#endregion

		#region IEncodeable Members

		/// <summary>
		/// Gets the id assigned to the instance class.
		/// </summary>
		/// <value>The type id.</value>
		public virtual ExpandedNodeId TypeId
		{
			get { return DataTypeIds.RefrigeratorStatusType; }
		}

		/// <summary>
		/// Gets the id assigned to the instance class when encoded as a Binary-Encoding.
		/// </summary>
		/// <value>The binary encoding id.</value>
		public virtual ExpandedNodeId BinaryEncodingId
		{
			get { return ObjectIds.RefrigeratorStatusType_Encoding_DefaultBinary; }
		}

		/// <summary>
		/// Gets the id assigned to the instance class when encoded as a XML-Encoding.
		/// </summary>
		/// <value>The XML encoding id.</value>
		public virtual ExpandedNodeId XmlEncodingId
		{
			get { return ObjectIds.RefrigeratorStatusType_Encoding_DefaultXml; }
		}

		/// <summary>
		/// Encodes the object using the specified encoder.
		/// </summary>
		/// <remarks>
		/// Encodes the properties of the object.
		/// </remarks>
		public virtual void Encode(Opc.Ua.IEncoder encoder)
		{
			encoder.PushNamespace("http://industrial.calrito.com/UA/Refrigerator");

            encoder.WriteBoolean("CondensorMotorRunning", m_condensorMotorRunning);
            encoder.WriteDouble("PreasureBeforePump", m_preasureBeforePump);
            encoder.WriteDouble("PreasureAfterPump", m_preasureAfterPump);

			encoder.PopNamespace();
		}

		/// <summary>
		/// Decodes the object using the specified encoder.
		/// </summary>
		/// <remarks>Decodes the properties of the object</remarks>
		public virtual void Decode(Opc.Ua.IDecoder decoder)
		{
			decoder.PushNamespace("http://industrial.calrito.com/UA/Refrigerator");

            m_condensorMotorRunning = decoder.ReadBoolean("CondensorMotorRunning");
            m_preasureBeforePump = decoder.ReadDouble("PreasureBeforePump");
            m_preasureAfterPump = decoder.ReadDouble("PreasureAfterPump");

			decoder.PopNamespace();
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="encodeable">Another object to compare to.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		public virtual bool IsEqual(IEncodeable encodeable)
		{
			if (Object.ReferenceEquals(this, encodeable))
			{
				return true;
			}

			RefrigeratorStatusType value = encodeable as RefrigeratorStatusType;

			if (value == null)
			{
				return false;
			}

			if (!Utils.IsEqual(m_condensorMotorRunning, value.m_condensorMotorRunning)) return false;
			if (!Utils.IsEqual(m_preasureBeforePump, value.m_preasureBeforePump)) return false;
			if (!Utils.IsEqual(m_preasureAfterPump, value.m_preasureAfterPump)) return false;
			return true;
		}

		/// <summary>
		/// Makes a deep copy of the object.
		/// </summary>
		public virtual object Clone()
		{
			RefrigeratorStatusType clone = (RefrigeratorStatusType)this.MemberwiseClone();

		    clone.m_condensorMotorRunning = (bool)Utils.Clone(this.m_condensorMotorRunning);
		    clone.m_preasureBeforePump = (double)Utils.Clone(this.m_preasureBeforePump);
		    clone.m_preasureAfterPump = (double)Utils.Clone(this.m_preasureAfterPump);
			return clone;
		}
		#endregion
		
		#region Private Fields
		private bool m_condensorMotorRunning;
		private double m_preasureBeforePump;
		private double m_preasureAfterPump;
		#endregion
	}
	#endregion
}
