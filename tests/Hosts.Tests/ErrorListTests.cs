using JallaRel.DbTools;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// 009's error list service (the Borland host's error list).
    /// </summary>
    public class ErrorListTests
    {
        static IError ErrorOf(IErrorProvider provider)
        {
            var error = new Mock<IError>();
            error.SetupGet(e => e.ErrorProvider).Returns(provider);
            return error.Object;
        }

        [Fact]
        public void RemovingOneProvidersErrorsKeepsTheOthersAndTellsTheProvider()
        {
            DataViewTests.StartServices();
            ServiceManager.RemoveService(typeof(IImageRepository));
            ServiceManager.AddService(typeof(IImageRepository), new Mock<IImageRepository>().Object);
            ErrorListService errors = new ErrorListService();
            var first = new Mock<IErrorProvider>();
            var second = new Mock<IErrorProvider>();
            IError a = ErrorOf(first.Object), b = ErrorOf(second.Object), c = ErrorOf(first.Object), d = ErrorOf(first.Object);
            errors.Add(a);
            errors.Add(b);
            errors.Add(c);
            errors.Add(d);

            errors.RemoveErrors(first.Object);

            Assert.Equal(1, errors.Count);
            Assert.Same(b, errors[0]);
            first.Verify(p => p.OnRemoveError(c));
            first.Verify(p => p.OnRemoveError(d));
            second.Verify(p => p.OnRemoveError(It.IsAny<IError>()), Times.Never());
        }
    }
}
