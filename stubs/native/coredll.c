/*
 * Stand-in for coredll.dll, the Windows CE core library, with the functions the program calls.
 * Mono finds it as libcoredll.so through the <dllmap> lines of dllmap.config. Strings arrive as
 * UTF-8 (Mono's marshalling of the declarations on Linux), handles of processes are their ids.
 *
 * GetDiskFreeSpaceEx reports the real free space of the path's file system, CreateProcess starts
 * the program (a .exe is run by mono), OpenProcess and TerminateProcess find and end a process.
 * The window calls do nothing: the program's windows live in Mono's WinForms, out of reach here.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <signal.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/statvfs.h>
#include <sys/types.h>
#include <sys/wait.h>
#include <unistd.h>

/* The ProcessInfo class the program passes to CreateProcess. */
typedef struct {
	void *hProcess;
	void *hThread;
	int32_t dwProcessID;
	int32_t dwThreadID;
} PROCESS_INFORMATION;

/* The window with the mouse capture: none of the program's windows is known here. */
void *GetCapture(void)
{
	return NULL;
}

/* Copies no title: the windows are not known here. Returns the length copied, 0. */
int32_t GetWindowText(void *hWnd, const char *lpString, int32_t nMaxCount)
{
	return 0;
}

/* Sends msg to hwnd (0xFFFF: every window): no window is reachable here; the result is 0. */
int32_t SendMessage(void *hwnd, uint32_t msg, uint32_t wParam, uint32_t lParam)
{
	return 0;
}

/* Keeps the device from suspending: the desktop has no idle suspend to hold off. */
void SystemIdleTimerReset(void)
{
}

/* Free space of the file system holding lpDirectoryName: bytes free to this user, total bytes
 * and free bytes. As on the device, the folder itself need not exist yet: the volume it would be
 * on answers (its nearest existing parent). Returns 0 (and zeros) when the path cannot be
 * examined. */
int32_t GetDiskFreeSpaceEx(const char *lpDirectoryName, uint64_t *lpFreeBytesAvailableToCaller,
		uint64_t *lpTotalNumberOfBytes, uint64_t *lpTotalNumberOfFreeBytes)
{
	struct statvfs st;
	char *path = lpDirectoryName == NULL ? NULL : strdup(lpDirectoryName);
	char *slash;
	int found = path != NULL && statvfs(path, &st) == 0;

	while (!found && path != NULL && errno == ENOENT && (slash = strrchr(path, '/')) != NULL) {
		slash[slash == path ? 1 : 0] = '\0';
		found = statvfs(path, &st) == 0;
	}
	free(path);
	if (!found) {
		if (lpFreeBytesAvailableToCaller != NULL)
			*lpFreeBytesAvailableToCaller = 0;
		if (lpTotalNumberOfBytes != NULL)
			*lpTotalNumberOfBytes = 0;
		if (lpTotalNumberOfFreeBytes != NULL)
			*lpTotalNumberOfFreeBytes = 0;
		return 0;
	}
	if (lpFreeBytesAvailableToCaller != NULL)
		*lpFreeBytesAvailableToCaller = (uint64_t)st.f_bavail * st.f_frsize;
	if (lpTotalNumberOfBytes != NULL)
		*lpTotalNumberOfBytes = (uint64_t)st.f_blocks * st.f_frsize;
	if (lpTotalNumberOfFreeBytes != NULL)
		*lpTotalNumberOfFreeBytes = (uint64_t)st.f_bfree * st.f_frsize;
	return 1;
}

/* Splits a command line into words at blanks; double quotes group blanks into a word. The words
 * are written into buffer (as long as line) and their starts into words (at most max, then NULL).
 * Returns the number of words. */
static int splitCommandLine(const char *line, char *buffer, char **words, int max)
{
	int count = 0;
	int quoted = 0;
	int inWord = 0;
	char *out = buffer;

	for (; line != NULL && *line != '\0'; line++) {
		if (*line == '"') {
			quoted = !quoted;
			if (!inWord) {
				inWord = 1;
				if (count < max)
					words[count++] = out;
			}
			continue;
		}
		if ((*line == ' ' || *line == '\t') && !quoted) {
			if (inWord) {
				*out++ = '\0';
				inWord = 0;
			}
			continue;
		}
		if (!inWord) {
			inWord = 1;
			if (count < max)
				words[count++] = out;
		}
		*out++ = *line;
	}
	if (inWord)
		*out = '\0';
	words[count] = NULL;
	return count;
}

static int endsWithExe(const char *name)
{
	size_t length = strlen(name);
	return length >= 4 && strcasecmp(name + length - 4, ".exe") == 0;
}

/* Starts pszImageName with the arguments of pszCmdLine (which, as on Windows CE, does not repeat
 * the program's name); a .exe is run by mono. The program runs on its own, detached from this
 * process, and its id is returned in pi as the process handle and id. Returns 0 with errno set
 * when it cannot be started. The other parameters have no use here. */
int32_t CreateProcess(const char *pszImageName, const char *pszCmdLine, void *psaProcess,
		void *psaThread, int32_t fInheritHandles, int32_t fdwCreate, void *pvEnvironment,
		void *pszCurDir, void *psiStartInfo, PROCESS_INFORMATION *pi)
{
	int fds[2];
	pid_t middle;
	int status;
	int32_t childPid = -1;
	int32_t childError = 0;
	ssize_t n;
	size_t lineLength;
	char *buffer;
	char **argv;
	int argc = 0;
	int maxWords;

	if (pszImageName == NULL) {
		errno = EINVAL;
		return 0;
	}

	lineLength = pszCmdLine != NULL ? strlen(pszCmdLine) : 0;
	maxWords = (int)lineLength / 2 + 2;
	buffer = malloc(lineLength + 1);
	argv = malloc(sizeof(char *) * (maxWords + 3));
	if (buffer == NULL || argv == NULL) {
		free(buffer);
		free(argv);
		errno = ENOMEM;
		return 0;
	}
	if (endsWithExe(pszImageName))
		argv[argc++] = "mono";
	argv[argc++] = (char *)pszImageName;
	splitCommandLine(pszCmdLine, buffer, argv + argc, maxWords);

	if (pipe2(fds, O_CLOEXEC) != 0) {
		free(buffer);
		free(argv);
		return 0;
	}

	/* The middle process starts the program and leaves at once, so that the program is not a
	 * child of this process. It reports the program's id through the pipe; the program reports
	 * a failed exec there too, while a successful exec closes its end. */
	middle = fork();
	if (middle == 0) {
		pid_t child;

		close(fds[0]);
		setsid();
		child = fork();
		if (child == 0) {
			int32_t error;

			execvp(argv[0], argv);
			error = errno;
			n = write(fds[1], &error, sizeof(error));
			_exit(127);
		}
		childPid = child;
		n = write(fds[1], &childPid, sizeof(childPid));
		if (child < 0) {
			childError = errno;
			n = write(fds[1], &childError, sizeof(childError));
		}
		_exit(0);
	}
	close(fds[1]);
	if (middle < 0) {
		int error = errno;
		close(fds[0]);
		free(buffer);
		free(argv);
		errno = error;
		return 0;
	}
	while (waitpid(middle, &status, 0) < 0 && errno == EINTR)
		;

	n = read(fds[0], &childPid, sizeof(childPid));
	if (n != sizeof(childPid))
		childPid = -1;
	n = read(fds[0], &childError, sizeof(childError));
	if (n != sizeof(childError))
		childError = 0;
	close(fds[0]);
	free(buffer);
	free(argv);

	if (childPid <= 0 || childError != 0) {
		errno = childError != 0 ? childError : ECHILD;
		return 0;
	}
	if (pi != NULL) {
		pi->hProcess = (void *)(intptr_t)childPid;
		pi->hThread = NULL;
		pi->dwProcessID = childPid;
		pi->dwThreadID = 0;
	}
	return 1;
}

/* A handle to process IDProcess: its id, or NULL (errno ESRCH) when there is no such process. */
void *OpenProcess(uint32_t fdwAccess, int32_t fInherit, uint32_t IDProcess)
{
	if (IDProcess == 0 || (kill((pid_t)IDProcess, 0) != 0 && errno != EPERM)) {
		errno = ESRCH;
		return NULL;
	}
	return (void *)(intptr_t)IDProcess;
}

/* Ends the process at once (SIGKILL). Returns 0 with errno set when it cannot. */
int32_t TerminateProcess(void *hProcess, int32_t uExitCode)
{
	pid_t pid = (pid_t)(intptr_t)hProcess;

	if (pid <= 0) {
		errno = ESRCH;
		return 0;
	}
	if (kill(pid, SIGKILL) != 0)
		return 0;
	/* Collects it when it was a child of this process. */
	waitpid(pid, NULL, WNOHANG);
	return 1;
}

/* Process handles are ids and hold nothing to release. */
int32_t CloseHandle(void *hObject)
{
	return 1;
}
