// Stand-in for the product's web API: the teacher's classroom (curriculum) and its class.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs.WebApi
{
    public partial class ApiServer
    {
        public const string Opening = "OPENING";
        public const string Finished = "FINISHED";

        private int lastCurriculumId;

        private void MapClassroom()
        {
            Map("GET", "ibook/api/classroom/class/info", ClassWithStudents);
            Map("POST", "ibook/api/classroom/curriculum", CreateCurriculum);
            Map("GET", "ibook/api/classroom/curriculum", call => Ok(CurrentClassroom(call.User)));
            Map("PUT", "ibook/api/classroom/curriculum/finish", FinishCurriculum);
            Map("DELETE", "ibook/api/classroom/curriculum", DeleteCurriculum);
            Map("POST", "ibook/api/classroom/curriculum/save", SaveCurriculum);
        }

        private IEnumerable<ClassInfo> ClassesOf(User user)
        {
            return Data.Classes.Where(c => c.Teachers.Any(t => t.UserId == user.Id));
        }

        /// <summary>The user's latest classroom, open or finished.</summary>
        private ClassroomRecord CurrentClassroom(User user)
        {
            return Classrooms.LastOrDefault(c => c.TeacherId == user.Id);
        }

        private string SubjectName(int classId, int subjectId)
        {
            return Data.Classes.FirstOrDefault(c => c.Id == classId)?.Teachers
                .SelectMany(t => t.Subjects).FirstOrDefault(s => s.SubjectId == subjectId)?.SubjectName;
        }

        /// <summary>
        /// The class of the open classroom, with its students.
        /// </summary>
        private Reply ClassWithStudents(Call call)
        {
            var room = CurrentClassroom(call.User);
            if (room?.Status != Opening)
            {
                return Fail(404, "No curriculum is open");
            }
            var c = Data.Classes.First(x => x.Id == room.ClassId);
            return Ok(new
            {
                c.Id,
                c.Code,
                c.Name,
                c.GradeId,
                c.MetaGradeId,
                c.GradeName,
                c.OrganizationId,
                studentNum = c.Students.Count,
                students = c.Students.Select(s => new
                {
                    s.Id,
                    s.UserId,
                    s.StudentNum,
                    s.FullName,
                    s.Alias,
                    s.Phone,
                    s.Sex,
                    s.Initial,
                    s.Face,
                    c.StageId,
                    c.GradeId,
                    c.GradeName,
                    classId = c.Id,
                    className = c.Name,
                    s.Status,
                    s.DayStudent
                })
            });
        }

        /// <summary>
        /// Form: class_id, subject_id, textbook_version_id, textbook_id, catalog_id, catalog_path, catalog_name,
        /// client_id. Refused for a class the teacher does not teach, or while a classroom is open.
        /// </summary>
        private Reply CreateCurriculum(Call call)
        {
            var user = call.User;
            var c = ClassesOf(user).FirstOrDefault(x => x.Id == call.IntParam("class_id"));
            if (c == null)
            {
                return Fail(404, $"Class not found: {call.Param("class_id")}");
            }
            if (CurrentClassroom(user)?.Status == Opening)
            {
                return Fail(409, "A curriculum is already open");
            }

            var now = Now();
            var curriculum = new CurriculumRecord
            {
                Id = ++lastCurriculumId,
                ClassroomId = Guid.NewGuid().ToString("N"),
                Name = call.Param("catalog_name"),
                GradeId = c.GradeId,
                GradeName = c.GradeName,
                SubjectId = call.IntParam("subject_id"),
                SubjectName = SubjectName(c.Id, call.IntParam("subject_id")),
                ClassId = c.Id,
                ClassName = c.Name,
                TextbookVersionId = call.IntParam("textbook_version_id"),
                TextbookId = call.IntParam("textbook_id"),
                CatalogId = call.IntParam("catalog_id"),
                CatalogName = call.Param("catalog_name"),
                CatalogPath = call.Param("catalog_path"),
                CreatorId = user.Id,
                CreatorName = user.Name,
                CreateTime = now,
                UpdateTime = now,
                BeginTime = now,
                ClientId = call.Param("client_id")
            };
            Classrooms.Add(new ClassroomRecord
            {
                Id = curriculum.ClassroomId,
                TeacherId = user.Id,
                ClassId = c.Id,
                Status = Opening,
                CreateTime = now,
                Curriculum = curriculum
            });
            return Ok(new { id = curriculum.Id, classroomId = curriculum.ClassroomId });
        }

        private ClassroomRecord ClassroomOf(Call call, string idName)
        {
            var id = call.IntParam(idName);
            return Classrooms.FirstOrDefault(c => c.TeacherId == call.User.Id && c.Curriculum.Id == id);
        }

        private Reply FinishCurriculum(Call call)
        {
            var room = ClassroomOf(call, "curriculumId");
            if (room == null)
            {
                return Fail(404, $"Curriculum not found: {call.Param("curriculumId")}");
            }
            if (room.Status != Opening)
            {
                return Fail(409, $"Curriculum already finished: {room.Curriculum.Id}");
            }
            room.Status = Finished;
            room.Curriculum.Overed = true;
            room.Curriculum.EndTime = room.Curriculum.UpdateTime = Now();
            return Ok();
        }

        /// <summary>
        /// Deletes the user's latest classroom, open or finished.
        /// </summary>
        private Reply DeleteCurriculum(Call call)
        {
            var room = CurrentClassroom(call.User);
            if (room == null)
            {
                return Fail(404, "No curriculum");
            }
            Classrooms.Remove(room);
            return Ok();
        }

        /// <summary>
        /// Form: id, name, subject_id, textbook_version_id, textbook_id, catalog_id.
        /// </summary>
        private Reply SaveCurriculum(Call call)
        {
            var room = ClassroomOf(call, "id");
            if (room == null)
            {
                return Fail(404, $"Curriculum not found: {call.Param("id")}");
            }
            var curriculum = room.Curriculum;
            curriculum.Name = call.Param("name");
            curriculum.SubjectId = call.IntParam("subject_id");
            curriculum.SubjectName = SubjectName(room.ClassId, curriculum.SubjectId);
            curriculum.TextbookVersionId = call.IntParam("textbook_version_id");
            curriculum.TextbookId = call.IntParam("textbook_id");
            curriculum.CatalogId = call.IntParam("catalog_id");
            curriculum.UpdateTime = Now();
            return Ok();
        }
    }
}
