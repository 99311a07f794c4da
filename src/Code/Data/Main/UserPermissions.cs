/*
 * Holds seven on or off permission flags for features such as the heat grids, the scanner,
 * breadth, forex, futures and the matrix, all set together through the constructor.
 */
namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    /// <summary>
    /// Has no access modifier, so the class is internal to its assembly. The setters are public,
    /// but the only constructor requires every flag.
    /// </summary>
    class UserPermissions
    {
        public bool IsEtfHeatGridAllowed { get; set; }
        public bool IsIndicesHeatGridAllowed { get; set; }
        public bool IsScannerAllowed { get; set; }
        public bool IsBreadthAllowed { get; set; }
        public bool IsForexAllowed { get; set; }
        public bool IsFuturesAllowed { get; set; }
        public bool IsMatrixAllowed { get; set; }

        public UserPermissions (bool isEtfHeatGridAllowed, bool isIndicesHeatGridAllowed, bool isScannerAllowed, bool isBreadthAllowed, bool isForexAllowed, bool isFuturesAllowed, bool isMatrixAllowed)
        {
            IsEtfHeatGridAllowed = isEtfHeatGridAllowed;
            IsIndicesHeatGridAllowed = isIndicesHeatGridAllowed;
            IsScannerAllowed = isScannerAllowed;
            IsBreadthAllowed = isBreadthAllowed;
            IsForexAllowed = isForexAllowed;
            IsFuturesAllowed = isFuturesAllowed;
            IsMatrixAllowed = isMatrixAllowed;
        }
    }
}
