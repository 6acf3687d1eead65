using System;
using System.Collections;

using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    /// <summary>
    /// Keeps the variable bindings of a PDU in insertion order, which is the order they are encoded
    /// and sent in.
    /// </summary>
    public class SnmpVariableCollection : ICollection
    {
        private ArrayList _variables = new ArrayList();

        /// <summary>
        /// Adiciona uma variável a coleção
        /// </summary>
        /// <param name="snmpvariable">Variável</param>
        public void Add(SnmpVariable snmpvariable)
        {
            _variables.Add(snmpvariable);
        }

        /// <summary>
        /// Remove todas as variáveis da coleção
        /// </summary>
        public void Clear()
        {
            _variables.Clear();
        }

        /// <summary>
        /// Copia as variáveis existentes para um vetor
        /// </summary>
        /// <param name="array">Matriz de SnmpVariables</param>
        /// <param name="index">Posição de onde começará</param>
        public void CopyTo(Array array, int index)
        {
            _variables.CopyTo(array, index);
        }

        /// <summary>
        /// Realiza a tradução de dados enviados pelo agente SNMP para variáveis
        /// </summary>
        /// <param name="varbindings">Lista de atribuição de variáveis</param>
        internal void Decode(AsnSequence varbindings)
        {
            SnmpVariable variable = null;

            // The collection is emptied before decoding, so it holds only the bindings of the last
            // message decoded.
            _variables.Clear();
            foreach (AsnObjectBase asndata in varbindings.AsnObjects)
            {
                // Every binding must be an ASN sequence. The first one that is not throws, and the
                // variables decoded before it stay in the collection.
                if (asndata.GetType() != typeof(AsnSequence))
                {
                    throw new SnmpException("Unexpected SNMP message format: Sequence expected for variable.");
                }
                variable = new SnmpVariable();
                variable.Decode((AsnSequence)asndata);
                _variables.Add(variable);
            }
        }

        /// <summary>
        /// Realiza a tradução de variáveis para dados ASN.
        /// </summary>
        /// <returns>Sequência de dados ASN</returns>
        internal AsnSequence Encode()
        {
            AsnSequence sequence = new AsnSequence();
            // Bindings are encoded in the order they were added, and each becomes one element of
            // the sequence.
            foreach (SnmpVariable variable in _variables)
            {
                sequence.AsnObjects.Add(variable.Encode());
            }
            return sequence;
        }

        /// <summary>
        /// Obtém um enumerador para navegar pelas variáveis.
        /// </summary>
        /// <returns>Enumerador para ser usado em foreach</returns>
        public IEnumerator GetEnumerator()
        {
            return _variables.GetEnumerator();
        }

        /// <summary>
        /// Remove uma variável da coleção
        /// </summary>
        /// <param name="snmpvariable">Variável SNMP</param>
        public void Remove(SnmpVariable snmpvariable)
        {
            // Removes the first variable equal to the argument; if none matches, nothing changes.
            _variables.Remove(snmpvariable);
        }

        /// <summary>
        /// Remove uma variável dado uma posição
        /// </summary>
        /// <param name="index">Posição da variável na coleção</param>
        public void Remove(int index)
        {
            // Negative or too-large indexes throw IndexOutOfRangeException instead of the
            // ArgumentOutOfRangeException that ArrayList would throw.
            if ((index <= -1) || (index >= _variables.Count))
            {
                throw new IndexOutOfRangeException();
            }
            _variables.RemoveAt(index);
        }

        /// <summary>
        /// Obtém o número de variáveis existentes na coleção
        /// </summary>
        public int Count
        {
            get { return _variables.Count; }
        }

        /// <summary>
        /// Obtém um valor que indica se a coleção está sendo sincronziada
        /// </summary>
        public bool IsSynchronized
        {
            get { return _variables.IsSynchronized; }
        }

        /// <summary>
        /// Obtém a variável de uma determinada posição
        /// </summary>
        /// <param name="index">Posição da variável na coleção</param>
        public SnmpVariable this[int index]
        {
            get
            {
                // The same range check as in Remove, so a bad index raises the same exception type
                // in both places.
                if ((index <= -1) || (index >= _variables.Count))
                {
                    throw new IndexOutOfRangeException();
                }
                return (SnmpVariable)_variables[index];
            }
        }

        /// <summary>
        /// Obtém a raiz do objeto de sincronização
        /// </summary>
        public object SyncRoot
        {
            get { return _variables.SyncRoot; }
        }
    }
}
