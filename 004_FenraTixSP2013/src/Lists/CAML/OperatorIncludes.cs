namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// 条件の判定でContainsを表現するために利用
    /// </summary>
    public class OperatorIncludes : OperatorSingleValueBase
    {
        #region コンストラクタ
        /// <summary>
        /// パラメータレス コンストラクタ
        /// </summary>
        public OperatorIncludes() { }

        /// <summary>
        /// パラメータ付きコンストラクタ
        /// </summary>
        /// <param name="queryComponent">条件を構成する項目</param>
        /// <param name="value">値</param>
        public OperatorIncludes(QueryComponent queryComponent, ValueContinueBase value)
            : base(queryComponent, value) { }
        #endregion

        #region Operator
        /// <summary>
        /// 演算子の取得
        /// </summary>
        public override OperatorType Operator
        {
            get
            {
                // Always Includes, whichever constructor ran; the field and value are handled by
                // the base class, so this override alone sets which condition this class
                // represents.
                return OperatorType.Includes;
            }
        }
        #endregion
    }        
}
