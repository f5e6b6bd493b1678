/*
 * Identifies token sources by an id plus a parent id, and defines the three fixed definitions that
 * form the chain Root, OperationTokenSource, UserOperationTokenSource. Definitions compare by
 * value, so a newly built child definition finds the same dictionary entry as an earlier one with
 * equal ids.
 */
namespace Sydenor.Backend.Common.Cancellation
{
    public static class CancellationTokenSourceDefinitions
    {
        public const string RootTokenSourceId                         = "Root";
        
        public const string ApiOperationTokenSourceId                 = "OperationTokenSource";
        public const string AuthApiOperationTokenSourceId             = "UserOperationTokenSource";
        
        public static readonly TokenSourceDefinition OperationTokenDefinition     = new TokenSourceDefinition(ApiOperationTokenSourceId,     RootTokenSourceId);
        /// <summary>
        /// Its parent is the operation token, not Root, so cancelling operations also cancels user
        /// operations.
        /// </summary>
        public static readonly TokenSourceDefinition UserOperationTokenDefinition = new TokenSourceDefinition(AuthApiOperationTokenSourceId, ApiOperationTokenSourceId);
        public static readonly TokenSourceDefinition RootTokenDefinition          = new TokenSourceDefinition(RootTokenSourceId);
    }
    
    public class TokenSourceDefinition : System.IEquatable<TokenSourceDefinition>
    {
        public TokenSourceDefinition(string id, string parentId = null)
        {
            Id       = id;
            ParentId = parentId;
        }
        
        public string Id { get; }
        public string ParentId { get; }
        
        public bool Equals(TokenSourceDefinition other)
        {
            // Both Id and ParentId must match, so the same id under two different parents gives
            // two separate definitions.
            return Id == other?.Id && ParentId == other?.ParentId;
        }
        
        public bool HasParent => !string.IsNullOrEmpty(ParentId);

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((TokenSourceDefinition) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines both fields with the multiplier 397 in unchecked arithmetic, so
                // overflow wraps instead of throwing; a null field counts as 0.
                return ((Id != null ? Id.GetHashCode() : 0) * 397) ^ (ParentId != null ? ParentId.GetHashCode() : 0);
            }
        }

        public TokenSourceDefinition GetParentDefinition()
        {
            if (string.IsNullOrEmpty(ParentId))
                return null;
            
            // Known parent ids map to the shared static definitions, so the parent keeps its own
            // ParentId. Any other id yields a definition with no parent; for a child of custom id
            // "a", the parent is ("a", no parent).
            switch (ParentId)
            {
                case CancellationTokenSourceDefinitions.RootTokenSourceId:
                    return CancellationTokenSourceDefinitions.RootTokenDefinition;
                
                case CancellationTokenSourceDefinitions.ApiOperationTokenSourceId:
                    return CancellationTokenSourceDefinitions.OperationTokenDefinition;

                case CancellationTokenSourceDefinitions.AuthApiOperationTokenSourceId:
                    return CancellationTokenSourceDefinitions.UserOperationTokenDefinition;
                   
                default:
                    return new TokenSourceDefinition(ParentId);
            }
        }

        public TokenSourceDefinition GetChildDefinition(string id)
        {
            // The child's ParentId is this Id, so GetChildDefinition("x") on the operation
            // definition gives ("x", "OperationTokenSource").
            return new TokenSourceDefinition(id, Id);
        }
    }
}
