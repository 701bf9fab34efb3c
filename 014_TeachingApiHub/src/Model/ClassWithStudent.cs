/*
 * Holds one class's id, code, name, grade and organisation ids, student count and its students as
 * a plain property bag with no behaviour or validation.
 */
using System.Collections.Generic;
using Teaching.ApiHub.Model;

namespace Teaching.ApiHub.Model {
    public class ClassWithStudent {
        public int Id { get; set; }

        public int Code { get; set; }

        public string Name { get; set; }

        public int GradeId { get; set; }

        public int MetaGradeId { get; set; }

        public string GradeName { get; set; }

        public int OrganizationId { get; set; }

        public int StudentNum { get; set; }

        public IEnumerable<Student> Students { get; set; }
    }
}
