/*
 * Copies a moderation report contract field by field into a model that cannot change afterwards.
 * The model records what was reported, who reported it, the report's status and the automated
 * assessment fields. It also records who resolved the report and a snapshot of the subject.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model {
    public class ReportData {
        public string Id { get; }
        public ReportSubjectType SubjectType { get; }
        public string SubjectId { get; }
        public string ReportedBy { get; }
        public string ReportedBySystem { get; }
        public string Reason { get; }
        public ReportStatus Status { get; }
        public string AiAppropriateness { get; }
        public string AiReason { get; }
        public string AiModel { get; }
        public string ResolvedByAdmin { get; }
        public string ResolvedBySystem { get; }
        public string SubjectSnapshot { get; }
        /// <summary>
        /// Nullable, so a report that has not been resolved can carry no resolution time.
        /// </summary>
        public DateTime? ResolvedAt { get; }
        public DateTime CreatedAt { get; }
        /// <summary>
        /// Unlike CreatedAt, UpdatedAt may be absent.
        /// </summary>
        public DateTime? UpdatedAt { get; }

        /// <summary>
        /// This constructor has no explicit null check. A null report throws at the first property
        /// access.
        /// </summary>
        public ReportData(ReportContractData report) {
            Id = report.Id;
            SubjectType = report.SubjectType;
            SubjectId = report.SubjectId;
            ReportedBy = report.ReportedBy;
            ReportedBySystem = report.ReportedBySystem;
            Reason = report.Reason;
            Status = report.Status;
            AiAppropriateness = report.AiAppropriateness;
            AiReason = report.AiReason;
            AiModel = report.AiModel;
            ResolvedByAdmin = report.ResolvedByAdmin;
            ResolvedBySystem = report.ResolvedBySystem;
            SubjectSnapshot = report.SubjectSnapshot;
            ResolvedAt = report.ResolvedAt;
            CreatedAt = report.CreatedAt;
            UpdatedAt = report.UpdatedAt;
        }
    }
}
